/*
 * A TNode tree node holding a configuration string, access, save-enabled and save-visibility
 * flags, and two command slots for reading and writing settings that are assigned from outside.
 * Each flag and Cfg setter stores the field and then raises a change notification through TNode's
 * OnPropertyChanged, even when the value is unchanged.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Input;


namespace Termostat6
{
    public class NodeTNode : TNode
    {
        protected bool naccess;
        protected bool canSave;
        protected string _Cfg;
        protected bool showSave;


        public NodeTNode()
        {
            Name = "";
            Id = 0;
            CanHidden = false;
            IsVisible = true;
            CanHidden = false;
            IsVisible = true;
            HasError = false;
            Cfg = "";
            // canSave and naccess are written through their fields, so of these only Cfg's
            // assignment raises a notification; showSave keeps bool's default of false.
            canSave = false;
            naccess = false;
        }

        public bool nAccess
        {
            get
            {
                return naccess;
            }

            set
            {
                naccess = value;
                OnPropertyChanged(() => nAccess);
            }
        }

        public bool CanSave
        {
            get
            {
                return canSave;
            }

            set
            {
                canSave = value;
                OnPropertyChanged(() => CanSave);
            }
        }

        public string Cfg
        {
            get
            {
                return _Cfg;
            }

            set
            {
                _Cfg = value;
                OnPropertyChanged(() => Cfg);
            }
        }

        /// <summary>
        /// Both command properties stay null until the code building the node assigns them, so any
        /// binding to them has no command until then.
        /// </summary>
        public ICommand GetSettingsCommand { get; set; }

        public ICommand SetSettingsCommand { get; set; }

        public bool ShowSave
        {
            get
            {
                return showSave;
            }

            set
            {
                showSave = value;
                OnPropertyChanged(() => ShowSave);
            }
        }
    }
}
