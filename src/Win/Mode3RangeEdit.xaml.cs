/*
 * Edits one economy date range in a dialog. Saving with OK checks the range and records whether it
 * holds a value; Cancel and the window's own close apply the same value rule. The
 * IsNonCloseButtonClicked flag keeps Window_Closing from running that rule a second time after a
 * button has already closed the window.
 */
using System;
using System.Windows;
using Termostat.Common.Interfaces;
using Termostat6.Model.Economy;


namespace Termostat6.Win
{
    /// <summary>
    /// Interaction logic for Mode3RangeEdit.xaml
    /// </summary>
    public partial class Mode3RangeEdit : Window
    {
        private Termostat6.Win.models.Mode3RangeEditModel _model = null;
        /// <summary>
        /// Set by OK and Cancel before they close the window, so Window_Closing then leaves
        /// DialogResult and the value flag as they are.
        /// </summary>
        private bool IsNonCloseButtonClicked;
        public Termostat6.Win.models.Mode3RangeEditModel Model
        {
            get { return _model; }
            set { _model = value; this.DataContext = _model; }
        }
        public Mode3RangeEdit()
        {
            InitializeComponent();
            IsNonCloseButtonClicked = false;
            this.Model = new Termostat6.Win.models.Mode3RangeEditModel();           
        }
        public Mode3RangeEdit(EconomyTHRande range)
        {
            InitializeComponent();
            IsNonCloseButtonClicked = false;
            this.Model = new Termostat6.Win.models.Mode3RangeEditModel(range);
        }

       
        /// <summary>
        /// The checks run in a set order: field errors, then an empty date, then the allowed years,
        /// then the order of Begin and End. Any failed check leaves the dialog open.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.Model.Value.HasError == true)
            {
                App.ErrorReportMSG("Поля содержат ошибки", "", MsgType.Warning); return; 
            }
            // A MinValue year in either date counts as an empty range, which is accepted with
            // DialogResult true but marked as having no value.
            if (this.Model.Value.Begin.Year == DateTime.MinValue.Year || this.Model.Value.End.Year == DateTime.MinValue.Year)
            {
                this.IsNonCloseButtonClicked = true;
                this.DialogResult = true;
                this.Close();
                this.Model.Value.SetItHasValue(false);
                return;
            }
            // Only dates from 2000-01-01 through 2099-12-31 pass this check and the next one.
            if( this.Model.Value.Begin > new  DateTime(2099,12,31) || this.Model.Value.Begin <  new DateTime(2000,1,1))
            {
                App.ErrorReportMSG("Дата начала содержит ошибки", "", MsgType.Warning);
                return;

            }
            if (this.Model.Value.End > new DateTime(2099, 12, 31) || this.Model.Value.End < new DateTime(2000, 1, 1))
            {
                App.ErrorReportMSG("Дата окончания содержит ошибки", "", MsgType.Warning);
                return;

            }

            // Take Begin 2024-05-10 and End 2024-03-01: if the user agrees, they become 2024-03-01
            // and 2024-05-10. The dialog stays open so the swapped range can be confirmed with OK.
            if (this.Model.Value.Begin > this.Model.Value.End)
            {
                if (App.ErrorReportMSG("Дата окончания меньше даты начала.\nПоменять местами", "", MsgType.Question) == false)
                    return;
                DateTime tmpBegin = this.Model.Value.Begin;
                this.Model.Value.Begin = this.Model.Value.End;
                this.Model.Value.End = tmpBegin;
                return;
            }
            this.Model.Value.SetItHasValue(true);
            this.IsNonCloseButtonClicked = true;
            this.DialogResult = true;
            this.Close();
            
            
        }

        private void CanselButton_Click(object sender, RoutedEventArgs e)
        {
            this.IsNonCloseButtonClicked = true;
            // _base is the range as it was passed in. If that range was empty, Cancel leaves it
            // without a value; otherwise the value flag follows the edited dates.
            if (this.Model._base.Begin.Year == DateTime.MinValue.Year)
            {
                this.Model.Value.SetItHasValue(false);

            }
            else  if (this.Model.Value.Begin.Year == DateTime.MinValue.Year || this.Model.Value.End.Year == DateTime.MinValue.Year)
            {
                this.Model.Value.SetItHasValue(false);
            }
            else
            {
                this.Model.Value.SetItHasValue(true);
            }

            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Only a close that did not come from the OK or Cancel buttons, such as the title-bar
        /// close, goes through this branch, which applies the same rule as Cancel.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.IsNonCloseButtonClicked == false)
            {
                if (this.Model._base.Begin.Year == DateTime.MinValue.Year)
                {
                    this.Model.Value.SetItHasValue(false);
                }
                else if (this.Model.Value.Begin.Year == DateTime.MinValue.Year || this.Model.Value.End.Year == DateTime.MinValue.Year)
                {
                    this.Model.Value.SetItHasValue(false);
                }
                else
                {
                    this.Model.Value.SetItHasValue(true);
                }
                this.DialogResult = false;
            }

        }     
    }
}
