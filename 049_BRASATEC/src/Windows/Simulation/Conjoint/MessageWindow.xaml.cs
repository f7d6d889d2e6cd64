/*
 * Shows a text message in a dialog that takes the simulator's message-box title and closes itself
 * when its OK click handler runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Interaction logic for MessageWindow.xaml
    /// </summary>
    internal partial class MessageWindow : Window
    {
        /// <summary>
        /// Message has no backing field; it reads and writes the txtMessage text box directly.
        /// </summary>
        public string Message
        {
            get { return this.txtMessage.Text; }
            set { this.txtMessage.Text = value; }
        }

        public MessageWindow()
        {
            InitializeComponent();
                       
            // Set after InitializeComponent, so this title replaces any title the XAML markup
            // assigns.
            this.Title = SimulatorApp.MessageBoxTitle;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
