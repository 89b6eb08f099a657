/*
 * Bindable row for one point of a graph setting. Each setter stores its value and raises
 * PropertyChanged through BaseModel, so bound views refresh. No setter compares against the old
 * value, so assigning the same value again still notifies. The content-typed properties notify
 * only when their reference is replaced.
 */
using Termostat.ContentClasess;

namespace Termostat6.Unit
{
    public class GraphzPoint : BaseModel
    {
        #region Fields
        private string _Text;
        private int _tempertature;
        private IntContent _Tempertature;
        private int _num;
        private int _pont11Base;
        private FloatContent _Point11;
        private int _pont21Base;
        private FloatContent _Point21;
        private bool _canedint;
        #endregion
        #region Properties
        public string Text
        {
            get { return _Text; }
            set
            {
                _Text = value;
                OnPropertyChanged(() => Text);
            }
        }
        /// <summary>
        /// Replacing the IntContent reference notifies; changes made inside the existing object are
        /// not reported by this class.
        /// </summary>
        public IntContent Tempertature
        {
            get
            {
                return _Tempertature;
            }
            set
            {
                _Tempertature = value;
                OnPropertyChanged(() => Tempertature);
            }
        }
        /// <summary>
        /// num notifies like the other properties, but nothing here checks it for range or
        /// uniqueness.
        /// </summary>
        public int num
        {
            get
            {
                return _num;
            }
            set
            {
                _num = value;
                OnPropertyChanged(() => num);
            }
        }
        /// <summary>
        /// pont11Base and pont21Base are plain integers held beside the Point11 and Point21 content
        /// objects, and this class keeps no link between them, so changing one does not update the
        /// other.
        /// </summary>
        public int pont11Base
        {
            get
            {
                return _pont11Base;
            }
            set
            {
                _pont11Base = value;
                OnPropertyChanged(() => pont11Base);
            }
        }
        public FloatContent Point11
        {
            get
            {
                return _Point11;
            }
            set
            {
                _Point11 = value;
                OnPropertyChanged(() => Point11);
            }
        }
        public int pont21Base
        {
            get
            {
                return _pont21Base;
            }
            set
            {
                _pont21Base = value;
                OnPropertyChanged(() => pont21Base);
            }
        }
        public FloatContent Point21
        {
            get
            {
                return _Point21;
            }
            set
            {
                _Point21 = value;
                OnPropertyChanged(() => Point21);
            }
        }
        public bool canedint
        {
            get
            {
                return _canedint;
            }
            set
            {
                _canedint = value;
                OnPropertyChanged(() => canedint);
            }
        }
        #endregion

    }
}
