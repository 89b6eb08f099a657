/*
 * A TNode tree node that carries a serial number and an access flag, and raises change
 * notifications through TNode's expression-based OnPropertyChanged so bound views refresh.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;


namespace Termostat6
{
    public class DevTNode : TNode
    {
        protected string serNum;
        protected bool hasAccess;


        public string SerNum
        {
            get
            {
                return serNum;
            }

            set
            {
                serNum = value;
                OnPropertyChanged(() => SerNum);
            }
        }

        public bool HasAccess
        {
            get
            {
                return hasAccess;
            }

            set
            {
                hasAccess = value;
                OnPropertyChanged(() => HasAccess);
            }
        }

        public DevTNode()
        {
            Name = "";
            Id = 0;
            CanHidden = false;
            IsVisible = true;
            // hasAccess is set through its field, so no notification is raised for it, while
            // SerNum goes through its setter and does notify; a new node starts with access
            // granted and a serial number of three dashes.
            hasAccess = true;
            SerNum = "---";
        }
    }
}
