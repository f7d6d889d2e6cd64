/*
 * A window whose close image switches to the active artwork when the mouse enters and back to the
 * normal artwork when it leaves. A left click hides the window instead of closing it, so the same
 * instance can be shown again later.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace comet
{
    /// <summary>
    /// IdInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IdInfoWindow : Window
    {
        public IdInfoWindow()
        {
            InitializeComponent();
        }

        private void closebt_MouseEnter(object sender, MouseEventArgs e)
        {
            // A new BitmapImage is built from the relative path on every hover.
            closebt.Source = new BitmapImage(new Uri("Images/Public/Close_Active@3x.png", UriKind.Relative));
        }

        private void closebt_MouseLeave(object sender, MouseEventArgs e)
        {
            closebt.Source = new BitmapImage(new Uri("Images/Public/Close_Normal@3x.png", UriKind.Relative));
        }

        private void closebt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }

       
    }
}
