/*
 * A window whose constructor only loads its XAML; its Loaded handler does nothing.
 */
using System.Windows;
using System.Windows.Media.Effects;

namespace comet.WaitDialog
{
    /// <summary>
    /// WaitDialog.xaml 的交互逻辑
    /// </summary>
    public partial class WaitDialog : Window
    {
        public WaitDialog()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
