using System;
using System.Windows;

namespace direct_print_configurator
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            string? hostname = null;
            string? port = null;

            // Parse arguments like --hostname=XXX --port=YYY
            foreach (var arg in e.Args)
            {
                // A repeated argument overwrites the earlier value, and unknown ones are ignored.
                // An empty value such as "--port=" gives an empty string, not null, so it still
                // counts as present.
                if (arg.StartsWith("--hostname="))
                {
                    hostname = arg.Substring("--hostname=".Length);
                }
                else if (arg.StartsWith("--port="))
                {
                    port = arg.Substring("--port=".Length);
                }
            }

            // If both are present, automate config
            if (hostname != null && port != null)
            {
                // The installation window writes the given address without user input
                var installWindow = new InstallationWindow(hostname, port);
                // App.xaml sets no StartupUri, so this is the only window opened.
                installWindow.Show();
            }
            else
            {
                // Otherwise, behave as normal
                var mainWindow = new MainWindow();
                mainWindow.Show();
            }
        }
    }
}
