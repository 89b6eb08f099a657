using System.Windows;
using Termostat.Common;
using Termostat.Common.Interfaces;
using Termostat6.Commands;
using Termostat6.Model;
using Termostat6.Win;
using System.Windows.Controls;
using Termostat6.Tree;
using Termostat6.Base;
using Base720;
using OxyPlot;
using System.ServiceModel;
using System.Data.SqlClient;
using Termostat6.Model.Programm;
using Termostat6.Model.Gurnal;
using Termostat6.WorkingService;

namespace Termostat6.View.Pages
{
    /// <summary>
    /// Interaction logic for PageDev720.xaml
    /// </summary>
    public partial class PageDev720 : UserControl
    {
        protected Termostat6.Tree.Tree_Builder _model = null;



        public Termostat6.Tree.Tree_Builder Model
        {
            get { return _model; }
            set { _model = value; this.DataContext = _model; }
        }
        public PageDev720()
        {
            InitializeComponent();
        }
        public PageDev720(Termostat6.Tree.Tree_Builder model)
        {
            InitializeComponent();
            this.Model = model;
        }
    }
}
