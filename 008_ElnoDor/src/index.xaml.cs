/*
 * Activation window that checks the typed code against the stored activation setting. On a match
 * it records the first-run flag, hides itself and re-enables the main window; otherwise it shows
 * the error text. Closing this window also closes the main window.
 */
using System.Windows;
using System.Windows.Controls;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace ElnoDor
{
    /// <summary>
    /// Логика взаимодействия для index.xaml
    /// </summary>
    public partial class index : Window
    {
        /// <summary>
        /// Takes the first open application window, cast to MainWindow; this is the window it
        /// unlocks and closes.
        /// </summary>
        MainWindow Form = Application.Current.Windows[0] as MainWindow;

        public index()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (Properties.Settings.Default.activation == activation_tb.Text)
            {
                Properties.Settings.Default.first = true;
                // Save persists the first flag so it survives a restart.
                Properties.Settings.Default.Save();
                this.Hide();
                Form.IsEnabled = true;
            }
            else
            {
                error_msg.Visibility = Visibility.Visible;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Form.Close();
        }
    }
}
