// Written from its callers: RecTimeWindow, the small window with the running recording time.
using System.Windows;
using System.Windows.Controls;

namespace comet
{
    /// <summary>
    /// Small window that shows the running recording time; MainWindow writes TimeLabel each second.
    /// </summary>
    public class RecTimeWindow : Window
    {
        public Label TimeLabel = new Label { Content = "00:00:00", FontSize = 20 };

        public RecTimeWindow()
        {
            WindowStyle = WindowStyle.ToolWindow;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            Content = TimeLabel;
        }
    }
}
