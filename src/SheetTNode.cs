/*
 * A TNode tree node carrying a Shema string and a numeric WorkMode, and each setter notifies bound
 * views through OnPropertyChanged.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;


namespace Termostat6
{
    public class SheetTNode : TNode
    {
        protected string shema;
        protected uint workMode;


        public SheetTNode()
        {
            Id = 0;
            Name = "";
            CanHidden = false;
            IsVisible = true;
            // A new node starts with WorkMode at uint.MaxValue (4294967295); both fields are set
            // directly, so the constructor raises no notification for them.
            workMode = uint.MaxValue;
            shema = "";
        }

        public string Shema
        {
            get
            {
                return shema;
            }

            set
            {
                shema = value;
                OnPropertyChanged(() => Shema);
            }
        }

        public uint WorkMode
        {
            get
            {
                return workMode;
            }

            set
            {
                workMode = value;
                OnPropertyChanged(() => WorkMode);
            }
        }
    }
}
