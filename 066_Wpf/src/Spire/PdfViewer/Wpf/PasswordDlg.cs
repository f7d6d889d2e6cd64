// Written from its caller (DocumentToolbar): the dialog asking for a document's password.
using System.Windows;
using System.Windows.Controls;

namespace Spire.PdfViewer.Wpf
{
    public class PasswordDlg : Window
    {
        private readonly PasswordBox box = new PasswordBox { Margin = new Thickness(8) };

        public PasswordDlg()
        {
            Title = "Password";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Button ok = new Button { Content = "OK", IsDefault = true, Margin = new Thickness(8), Width = 70 };
            ok.Click += (s, e) => DialogResult = true;
            Button cancel = new Button { Content = "Cancel", IsCancel = true, Margin = new Thickness(8), Width = 70 };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            StackPanel panel = new StackPanel { MinWidth = 240 };
            panel.Children.Add(box);
            panel.Children.Add(buttons);
            Content = panel;
        }

        public string getPass() { return box.Password; }
    }
}
