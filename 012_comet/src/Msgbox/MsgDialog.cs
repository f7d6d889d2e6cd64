// Written from its callers: the modal prompt MsgDialog and its message numbers (MsgTips, TipsDefine).
using System.Windows;
using System.Windows.Controls;
using comet.Enums;

namespace comet.Msgbox
{
    /// <summary>
    /// Message numbers shown by MsgDialog and WaitDialogEx; each number is a TipsList entry.
    /// </summary>
    public enum MsgTips
    {
        TipsIndex0, TipsIndex1, TipsIndex2, TipsIndex3, TipsIndex4, TipsIndex5, TipsIndex6, TipsIndex7,
        TipsIndex8, TipsIndex9, TipsIndex10, TipsIndex11, TipsIndex12, TipsIndex13, TipsIndex14, TipsIndex15,
        TipsIndex16, TipsIndex17, TipsIndex18, TipsIndex19, TipsIndex20, TipsIndex21, TipsIndex22, TipsIndex23,
        TipsIndex24
    }

    /// <summary>
    /// Modal prompt: shows the message of TipsIndex, looked up in the language dictionary under
    /// the TipsList name of that number, with an OK button.
    /// </summary>
    public class MsgDialog : Window
    {
        public enum TipsDefine
        {
            TipsAssistCamNoClick = TipsList.TipNoAssistCam,
            TipsAssistCamClick = TipsList.TipOpenAsCamFail
        }

        public int TipsIndex = 0;

        private readonly TextBlock TipsText = new TextBlock { Margin = new Thickness(12), TextWrapping = TextWrapping.Wrap };

        public MsgDialog()
        {
            Width = 360;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;
            var ok = new Button { Content = "OK", Width = 80, Margin = new Thickness(12), IsDefault = true };
            ok.Click += (s, e) => Close();
            var panel = new StackPanel();
            panel.Children.Add(TipsText);
            panel.Children.Add(ok);
            Content = panel;
            Loaded += (s, e) =>
            {
                ResourceDictionary langDictionary = CfgHandle.GetResourceDictionary(CfgHandle.pLangusge);
                if (langDictionary != null)
                {
                    Resources.MergedDictionaries.Add(langDictionary);
                }
                TipsText.SetResourceReference(TextBlock.TextProperty, ((TipsList)TipsIndex).ToString());
            };
        }
    }

    /// <summary>
    /// A message box that closes itself after the given number of milliseconds.
    /// </summary>
    public static class AutoClosingMessageBox
    {
        public static void Show(string text, string caption, int timeout)
        {
            var window = new Window
            {
                Title = caption,
                Content = new TextBlock { Text = text, Margin = new Thickness(12) },
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Topmost = true
            };
            var timer = new System.Windows.Threading.DispatcherTimer { Interval = System.TimeSpan.FromMilliseconds(timeout) };
            timer.Tick += (s, e) => { timer.Stop(); window.Close(); };
            timer.Start();
            window.ShowDialog();
        }
    }
}
