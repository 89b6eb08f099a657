using System.Text;
using System.Windows;
using UEventPools;

namespace Termostat6
{
    /// <summary>
    /// The program's start: holds what every part of the program shares.
    /// </summary>
    public partial class App : Application
    {
        public static IEventPool Eventpool;

        protected override void OnStartup(StartupEventArgs e)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Eventpool = new EventPool();
            base.OnStartup(e);
        }
    }
}
