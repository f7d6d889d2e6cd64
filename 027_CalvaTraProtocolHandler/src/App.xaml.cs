using System.Windows;

namespace CalvaTra.ProtocolHandler
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Startup only defers to the base; all link and registration work runs in MainWindow's
        /// constructor.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
        }
    }
}
