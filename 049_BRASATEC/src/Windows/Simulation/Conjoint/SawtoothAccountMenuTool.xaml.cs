/*
 * Account menu tool that shows the signed-in user's name and an icon and tooltip warning about
 * sign-in status. It listens to the licensing sign-in and sign-out events and applies their
 * changes on the UI thread. A DispatcherTimer rechecks the sign-in expiration every six hours, and
 * so does each sign-in. Menu items open the license list dialog owned by the enclosing window,
 * launch the account website in a browser, or sign out.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BRASATEC.Application.Licensing;
using System.Windows.Threading;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Interaction logic for SawtoothAccountMenuTool.xaml
    /// </summary>
    internal partial class SawtoothAccountMenuTool
    {
        private DispatcherTimer timer;

        public SawtoothAccountMenuTool()
        {
            InitializeComponent();

            Licensing.UserSignedIn += Licensing_UserSignedIn;
            Licensing.UserSignedOut += Licensing_UserSignedOut;

            // If a user is already signed in, the sign-in handler runs directly to fill in the
            // caption and run the expiry check.
            if (Licensing.IsUserSignedIn)
            {
                Licensing_UserSignedIn(null, null);
            }

            timer = new DispatcherTimer();
            // DispatcherTimer ticks on the UI thread, so timer_Tick can set the icon and tooltip
            // directly.
            timer.Interval = new TimeSpan(6, 0, 0); // check every 6 hours
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();

            //
            //  Warn the user if sign in is going to expire soon
            //
            DateTime? dtExpire = Licensing.SignInExpiration;
            // This check runs after the sign-in handler above, so its result wins. With no
            // expiration it shows the plain user icon, whereas timer_Tick shows the sign-in
            // warning.
            if (dtExpire != null)
            {
                // The warning appears when expiry is within three days. For example, expiry in 2
                // days gives the warning, and expiry in 5 days gives the user icon.
                if (DateTime.UtcNow.AddDays(3) >= (dtExpire.Value))
                {
                    SmallImage = (ImageSource)this.Resources["WarningIcon"];
                    // "d" is the short date pattern in the licensing locale.
                    ToolTip = string.Format("For security, you will automatically be signed out on {0}.  At that point you must sign in again.  You may also sign out manually and sign in again.", dtExpire.Value.ToString("d", Licensing.Locale));
                    return;
                }
            }

            SmallImage = (ImageSource)this.Resources["UserIcon"];
            ToolTip = null;
        }

        private void Licensing_UserSignedIn(object sender, Licensing.SignInEventArgs e)
        {
            // The event may arrive on another thread. Invoke runs the update on the UI thread and
            // waits for it.
            Dispatcher.Invoke(new Action(() =>
            {
                Caption = " " + Licensing.UserName;
                IsEnabled = true;

                // Rechecks expiry right away instead of waiting for the next six-hour tick.
                this.timer_Tick(null, EventArgs.Empty);
            }));
        }

        private void Licensing_UserSignedOut(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                Caption = string.Empty;
                IsEnabled = false;
                // Sign-out resets the icon and clears any expiry warning.
                SmallImage = (ImageSource)this.Resources["UserIcon"];
                ToolTip = null;
            }));
        }

        private void LicenseInformation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LicenseListWindow licenses = new LicenseListWindow();
                DependencyObject d = this.Parent;
                // Climbs the visual tree until it reaches a Window. If none is found, the dialog
                // opens with no owner.
                while ((!(d is Window)) && (d != null))
                {
                    d = VisualTreeHelper.GetParent(d);
                }
                if (d != null)
                {
                    licenses.Owner = d as Window;
                }
                licenses.ShowDialog();
            }
            catch (Exception ex)
            {
                // Any failure opening the dialog is reported in a message box instead of
                // propagating.
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void BrowseSawtoothAccount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the account website in the default browser. If that fails, the user is
                // told to visit it by hand.
                System.Diagnostics.Process.Start("http://account.northwind.example/"); 
            }
            catch
            {
                MessageBox.Show("The Northwind Account website could not be automatically launched.  Please use your web browser to visit http://account.northwind.example.", "Browse to Northwind Account", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void SignOut_Click(object sender, RoutedEventArgs e)
        {
            Licensing.SignOut();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            DateTime? dtExpire = Licensing.SignInExpiration;
            if (dtExpire != null)
            {
                // The same three-day rule as the constructor, with the same warning text.
                if (DateTime.UtcNow.AddDays(3) < (dtExpire.Value))
                {
                    SmallImage = (ImageSource)this.Resources["UserIcon"];
                    ToolTip = null;
                }
                else
                {
                    //
                    // Warn the user that sign in will expire soon
                    //
                    SmallImage = (ImageSource)this.Resources["WarningIcon"];
                    ToolTip = string.Format("For security, you will automatically be signed out on {0}.  At that point you must sign in again.  You may also sign out manually and sign in again.", dtExpire.Value.ToString("d", Licensing.Locale));
                }
            }
            else
            {
                //
                //  Warn the user because they are not signed in
                //
                SmallImage = (ImageSource)this.Resources["WarningIcon"];
                // With no expiration recorded, the user is treated as not signed in.
                ToolTip = "You must sign in before continuing.";
            }
        }
    }
}
