// The window that tells of a newer version, which no part holds, written from its caller
// SimulatorApp.Application_Startup: the latest version and a close button.
using System.Windows;
using System.Windows.Controls;
using BRASATEC.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    class VersionUpdateWindow : Window
    {
        private readonly TextBlock message = new TextBlock { Margin = new Thickness(10) };
        private readonly CheckBox startupoption = new CheckBox { Margin = new Thickness(10, 0, 10, 10), Content = "Check for updates at start" };

        public VersionUpdateWindow()
        {
            Title = "Update Available";
            SizeToContent = SizeToContent.WidthAndHeight;
            var close = new Button { Content = "Close", Margin = new Thickness(10), IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right };
            close.Click += (s, e) => Close();
            var panel = new StackPanel();
            panel.Children.Add(message);
            panel.Children.Add(startupoption);
            panel.Children.Add(close);
            Content = panel;
        }

        public bool ShowStartupOption
        {
            get { return startupoption.Visibility == Visibility.Visible; }
            set { startupoption.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public void Initialize(WebUpdateCheck.UpdateInfo info, WebUpdateCheckOptions option, bool atstartup)
        {
            message.Text = string.Format("Version {0} is available.", info.Latest.Version);
            startupoption.IsChecked = option != WebUpdateCheckOptions.None;
        }
    }
}
