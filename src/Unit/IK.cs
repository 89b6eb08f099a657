/*
 * Holds one temperature sensor of the configuration: its display Text and number Dpoint, and three
 * editable contents, an enabled flag, Min and Max. ReCreatHeader names the contents from Dpoint
 * and Text, CopyValues takes another sensor's values, and Update re-sends the notices and has each
 * content Upload.
 */
using Termostat.ContentClasess;
using Termostat6;

namespace Termostat.Unit
{
    /// <summary>
    /// Датчик температуры конфигурации: включён ли он, его допустимые минимум и максимум.
    /// </summary>
    public class IK : BaseModel
    {
        /// <param name="num">номер датчика в профиле (0..4), он же индекс его параметров</param>
        public IK(int num)
        {
            IsEnabled = new BoolContent(true, "", num);
            // Min and Max start at 0 with no bound beyond the float range; "{0:#0.#}" shows at
            // most one decimal, so 12.34 gives "12.3" and 5 gives "5".
            Min = new FloatContent(0, "", float.MinValue, float.MaxValue, "{0:#0.#}", num);
            Max = new FloatContent(0, "", float.MinValue, float.MaxValue, "{0:#0.#}", num);
            IsEnabled.OnlyOneStep = true;
            Min.OnlyOneStep = true;
            Max.OnlyOneStep = true;
        }

        private string _Text;
        public string Text { get { return _Text; } set { _Text = value; OnPropertyChanged(() => Text); } }

        private int _Dpoint;
        public int Dpoint { get { return _Dpoint; } set { _Dpoint = value; OnPropertyChanged(() => Dpoint); } }

        private BoolContent _IsEnabled;
        public BoolContent IsEnabled { get { return _IsEnabled; } set { _IsEnabled = value; OnPropertyChanged(() => IsEnabled); } }

        private FloatContent _Min;
        public FloatContent Min { get { return _Min; } set { _Min = value; OnPropertyChanged(() => Min); } }

        private FloatContent _Max;
        public FloatContent Max { get { return _Max; } set { _Max = value; OnPropertyChanged(() => Max); } }

        /// <summary>
        /// Имена параметров по номеру и имени датчика.
        /// </summary>
        public void ReCreatHeader()
        {
            // Setting Dpoint or Text does not rename the contents; this method must run after
            // them. With Dpoint 2 and Text "T" the names are "Д2 T", "Д2 T Min" and "Д2 T Max".
            IsEnabled.Name = string.Format("Д{0} {1}", Dpoint, Text);
            Min.Name = string.Format("Д{0} {1} Min", Dpoint, Text);
            Max.Name = string.Format("Д{0} {1} Max", Dpoint, Text);
        }

        public void CopyValues(IK value)
        {
            Text = value.Text;
            Dpoint = value.Dpoint;
            // The three properties get new content objects built from value's, so this sensor does
            // not hold value's objects; ReCreatHeader is not called here.
            IsEnabled = new BoolContent(value.IsEnabled);
            Min = new FloatContent(value.Min);
            Max = new FloatContent(value.Max);
        }

        /// <summary>
        /// Text and Dpoint are notified even if unchanged, so bound views re-read them.
        /// </summary>
        public void Update()
        {
            OnPropertyChanged(() => Text);
            OnPropertyChanged(() => Dpoint);
            IsEnabled.Upload();
            Min.Upload();
            Max.Upload();
        }
    }
}
