/*
 * Holds the device's general settings as content items that the dispatcher fills after a settings
 * read, either taking the values as read or marking the differences from them. Changing SelectedId
 * picks the matching sensor Profile through SetSelectedPr. mask_ns takes a value read from the
 * device, and mask_ns_new takes it as an edit. Period and DoutEdit open dialogs and write the
 * result back only when the dialog returns true. The contour schemes are not stored here but read
 * from the contours' valve models on each access.
 */
using System;
using System.Linq;
using Termostat.ContentClasess;
using Termostat6.Unit;

namespace Termostat6.Model
{
    /// <summary>
    /// Общие параметры прибора: сеть, перевод часов, конфигурация и её датчики, поправки, ДВ, дискретные входы.
    /// </summary>
    public class GeneralModel : BaseModel
    {
        public GeneralModel()
        {
            head = new byte[188];
            Address = new IntContent(1, "Адрес в сети", 1, 247, 0);
            BaudRate = new IntContent(0, "Скорость обмена", 1);
            TimeBreake = new BoolContent(false, "Автоматический перевод часов", 2);
            mask_ns_out1 = new IntContent(0, "Настройка ДВ на действие НС", 0, 0xFFFF, 3);
            type_cfgc = new IntContent(1, "Конфигурация контуров", 1, 9, 4);
            // SelectedId has the same caption and arguments as type_cfgc, but only SelectedId's
            // change switches SelectedPr.
            SelectedId = new IntContent(1, "Конфигурация контуров", 1, 9, 4);
            type_TC = new IntContent(0, "Тип преобразователей температуры", 0, 5, 5);
            dTnv = new FloatContent(0, "dТнв", -15, 15, "{0:#0.0}", 21);
            dTpm = new FloatContent(0, "dТпм", -15, 15, "{0:#0.0}", 22);
            Time_Pump = new IntContent(0, "Тсмены", 23);
            type_4_20 = new IntContent(0, "AI1", 0, 2, 0);
            type_4_20_2 = new IntContent(0, "AI2", 0, 2, 0);
            DIs = new DI[] { new DI(1), new DI(2) };
            // Nine profiles numbered 1 to 9. SetSelectedPr finds them by Num, not by array index.
            Profiles = Enumerable.Range(1, 9).Select(n => new Profile(n)).ToArray();
            SelectedPr = Profiles[0];
            // Each change of SelectedId reselects the profile with the new value. A value with no
            // profile keeps the current one.
            SelectedId.eHAS_Changed += (s, e) => SetSelectedPr(SelectedId.Value);
        }

        public string SN { get; set; }
        public byte[] head { get; set; }
        public IntContent Address { get; set; }
        public IntContent BaudRate { get; set; }
        public BoolContent TimeBreake { get; set; }
        public IntContent mask_ns_out1 { get; set; }
        public IntContent type_cfgc { get; set; }
        public IntContent SelectedId { get; set; }
        public IntContent type_TC { get; set; }
        public FloatContent dTnv { get; set; }
        public FloatContent dTpm { get; set; }
        /// <summary>
        /// Период переключения реле (Тсмены), с.
        /// </summary>
        public IntContent Time_Pump { get; set; }
        public IntContent type_4_20 { get; set; }
        public IntContent type_4_20_2 { get; set; }
        public DI[] DIs { get; set; }
        public Profile[] Profiles { get; private set; }

        /// <summary>
        /// Схемы контуров 1 и 2.
        /// </summary>
        public IntContent SelectShema { get { return App.Сontours[0].velveModel.SelectShema; } }
        public IntContent SelectShema_2 { get { return App.Сontours[1].velveModel.SelectShema; } }

        private bool _nAccess;
        public bool nAccess { get { return _nAccess; } set { _nAccess = value; OnPropertyChanged(() => nAccess); } }

        private DateTime _CurrentDtime;
        /// <summary>
        /// Время прибора, прочитанное последним.
        /// </summary>
        public DateTime CurrentDtime { get { return _CurrentDtime; } set { _CurrentDtime = value; OnPropertyChanged(() => CurrentDtime); } }

        private long _showId;
        public long showId { get { return _showId; } set { _showId = value; OnPropertyChanged(() => showId); } }

        private Profile _SelectedPr;
        public Profile SelectedPr { get { return _SelectedPr; } set { _SelectedPr = value; OnPropertyChanged(() => SelectedPr); } }

        /// <summary>
        /// Выбрать датчики конфигурации num (1..9); другой номер выбор не меняет.
        /// </summary>
        public void SetSelectedPr(int num)
        {
            // For example, num 4 selects Profiles[3], while num 10 finds nothing and the ?? keeps
            // SelectedPr unchanged.
            SelectedPr = Profiles.FirstOrDefault(p => p.Num == num) ?? SelectedPr;
        }

        /// <summary>
        /// Gives the mask as an unsigned bit set for callers that test its bits.
        /// </summary>
        public uint mask_ns_out1i { get { return (uint)mask_ns_out1.Value; } }

        /// <summary>
        /// Маска НС для ДВ, прочитанная из прибора.
        /// </summary>
        public void mask_ns(uint value)
        {
            // SetValue_n is used for a read value, whereas mask_ns_new assigns Value as a change.
            mask_ns_out1.SetValue_n((int)value);
        }

        /// <summary>
        /// Маска НС для ДВ как новое (изменённое) значение.
        /// </summary>
        public void mask_ns_new(uint value)
        {
            mask_ns_out1.Value = (int)value;
        }

        /// <summary>
        /// Изменить Тсмены в часах и минутах.
        /// </summary>
        public void Period()
        {
            // HourMinuteModel rounds to whole minutes with Math.Round's default
            // round-half-to-even. For example, 5430 s is 90.5 min, which rounds to 90 min, or 5400
            // s. On OK the rounded value is written back even if nothing was edited.
            var period = new HourMinuteModel(Time_Pump.Value);
            if (new Win.PeriodEdit { DataContext = period }.ShowDialog() == true)
                Time_Pump.Value = period.TotalSeconds;
        }

        /// <summary>
        /// Изменить маску НС, по которой срабатывает дискретный выход.
        /// </summary>
        public void DoutEdit()
        {
            var edit = new Win.DoutMaskEdit(mask_ns_out1.Value);
            // A cancelled dialog leaves the mask unchanged.
            if (edit.ShowDialog() == true)
                mask_ns_out1.Value = edit.Mask;
        }
    }
}
