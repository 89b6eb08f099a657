/*
 * Holds one channel's calibration point: a default 4 to 20 mA range turned into min and max
 * GraduationPoint objects, the live value, the set difference and the A and B values. The Min and
 * Max commands ask the user to confirm, then post a status-bar message and a SendMin or SendMax
 * event through the app-wide event pool, carrying the channel number and the chosen point's value.
 * Property setters raise change notices so bound views refresh.
 */
using System;
using UEventPools;
using System.Windows.Input;
using CommandSample;
using EventPoolEnum;
using Termostat.Common.Interfaces;

namespace Termostat6.Unit
{
    public class Kalibpoint:BaseModel
    {
        public int num { get; set; }
        /// <summary>
        /// Defaults to channel 1. Unlike the numbered constructor, it leaves fVi and fKvi at their
        /// default of zero.
        /// </summary>
        public Kalibpoint()
        {
            num = 1;
            Name = num.ToString();
            first = "4";
            second = "20";
            // The range strings are parsed with Convert.ToSingle, so "4" and "20" become 4f and
            // 20f. The flag is true for min and false for max.
            min = new GraduationPoint(num, Convert.ToSingle(first), true);
            max = new GraduationPoint(num, Convert.ToSingle(second), false);
            dimension = "mA";
        }
        public Kalibpoint(int _num)
        {
            num = _num;
            Name = num.ToString();
            first = "4";
            second = "20";
            min = new GraduationPoint(num, Convert.ToSingle(first), true);
            max = new GraduationPoint(num, Convert.ToSingle(second), false);
            dimension = "mA";
            fVi = 0;    
            fKvi = 0;
        }

        private ICommand _MinButton;
        public ICommand MinButton
        {
            get
            {
                // The command is built on the first read and then reused.
                return _MinButton ?? (_MinButton = new RelayCommand(Min_Button, null));
            }
        }
        public virtual void Min_Button(object obj)
        {
            // If the user declines the confirmation, no event is fired. The channel label is "A1"
            // followed by num, so num 3 shows "A13".
            if (!App.ErrorReportMSG("Выбранное действие повлияет на\nметрологические характеристики прибора\nПродолжить?", "Калибровка", MsgType.Question)) return;
            App.Eventpool.FireEvent(EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs(string.Format("Градуировка канала A1{0}",num)));
            // The value is read from min when the button is clicked, so a min replaced after
            // construction is what gets sent.
            App.Eventpool.FireEvent(EventPoolAllowedEvents.SendMin.ToString(), new ElementEventArgs(new CMD_param { ch = num, Value = min.Value.Value }));           
        }
        private ICommand _MaxButton;
        public ICommand MaxButton
        {
            get
            {
                return _MaxButton ?? (_MaxButton = new RelayCommand(Max_Button, null));
            }
        }
        public virtual void Max_Button(object obj)
        {
            if (!App.ErrorReportMSG("Выбранное действие повлияет на\nметрологические характеристики прибора\nПродолжить?", "Калибровка", MsgType.Question)) return;
            App.Eventpool.FireEvent(EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs(string.Format("Градуировка канала A1{0}", num)));
            App.Eventpool.FireEvent(EventPoolAllowedEvents.SendMax.ToString(), new ElementEventArgs(new CMD_param { ch = num, Value = max.Value.Value }));         
        }
        public string dimension { get; set; }
        public string first { get; set; }
        public string second { get; set; }
        public string Name { get; set; }
        public GraduationPoint min { get; set; }
        public GraduationPoint max { get; set; }

        /// <summary>
        /// Текуще значение 
        /// </summary>
        private float _fVi;
        /// <summary>
        /// The setter notifies both fVi and Vi, so a view bound to the rounded value also
        /// refreshes. For example, 12.34567 is shown as 12.346.
        /// </summary>
        public float fVi
        {
            get { return _fVi; }
            set
            {
                _fVi = value;
                OnPropertyChanged(() => fVi);
                OnPropertyChanged(() => Vi);
            }
        }
        public float Vi
        {
            get { return (float)Math.Round(fVi, 3); }
            // Writing Vi stores the value unrounded through fVi, so both notices fire.
            set { fVi = value; }
        }
        /// <summary>
        /// Текущая выставленная разность температур
        /// </summary>
        private float _fKvi;
        public float fKvi
        {
            get { return _fKvi; }
            set
            {
                _fKvi = value;
                OnPropertyChanged(() => fKvi);
                OnPropertyChanged(() => Kvi);
            }
        }
        public float Kvi
        {
            // Kvi is rounded to two places, so 0.456 reads as 0.46.
            get { return (float)Math.Round(fKvi, 2); }
            set { fKvi = value; }
        }
        private float _A;
        /// <summary>
        /// A and B raise only their own change notice.
        /// </summary>
        public float A
        {
            get  { return _A; }
            set
            {
                _A = value;
                OnPropertyChanged(() => A);
            }
        }
        private float _B;
        public float B
        {
            get { return _B; }
            set
            {
                _B = value;
                OnPropertyChanged(() => B);
            }
        }
    }
}
