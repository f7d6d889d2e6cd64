/*
 * Asks the user for a protected file's password. Setting Text with a file path builds the FileName
 * message, which is announced through PropertyChanged. Password returns the entered secure
 * password as a plain string. OK, Cancel, Enter and Escape each close the window, leaving
 * different DialogResult and isCancelled values behind.
 */
using Spire.Spreadsheet.Actions;
using Spire.Spreadsheet.Resources;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace Spire.Spreadsheet
{
    /// <summary>
    /// Interaction logic for PasswordDialog.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class PasswordDialog : Window, INotifyPropertyChanged
    {
        string _text;
        string _password;
        string _filename;
        /// <summary>
        /// Set only by the Cancel button. Escape and Enter close the window without touching it.
        /// </summary>
        internal bool isCancelled=false;
        public PasswordDialog()
        {
            this.InitializeComponent();
            this.Title = SpreadsheetResourceWrapper.Password;
            this.PasswordInput.Focus();
            // Without a running Application or a main window, Owner stays unset.
            if (Application.Current != null) {
                mainWindow = Application.Current.MainWindow;
                if (mainWindow != null)
                    Owner = mainWindow;
            }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.Key) {
                case Key.Return:
                    // Enter behaves like OK and sets DialogResult to true. Escape only closes,
                    // leaving DialogResult unset.
                    OnOkButtonClick(this, new RoutedEventArgs());
                    break;
                case Key.Escape:
                    this.Close();
                    break;
            }
        }
        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }
        internal Window mainWindow { get; private set; }
        public string Text
        {
            set
            {
                _text = value;
                // Only the text after the last backslash is kept. For example, C:\data\book.xlsx
                // gives "book.xlsx is password protected.", while a value with no backslash is
                // used whole.
                var name = _text.Split('\\');
                FileName = name[name.Count() - 1] + " is password protected.";
                RaisePropertyChangeEvent("FileName");
            }
            get { return _text; }
        }
        public string Password
        {
            get
            {
               // The secure password is copied into an unmanaged BSTR, then read into a managed
               // string. The BSTR is zeroed and freed in finally, so the unmanaged copy is cleared
               // even if reading it throws.
               var passwordptr=Marshal.SecureStringToBSTR(this.PasswordInput.SecurePassword);
               try
               {
                   return Marshal.PtrToStringBSTR(passwordptr);
               }
               finally
               {
                   Marshal.ZeroFreeBSTR(passwordptr);
               }
            }
        }
        public string FileName
        {
            get { return _filename; }
            set
            {
                _filename = value;
                RaisePropertyChangeEvent("FileName");
            }
        }
        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            isCancelled = true;
            this.Close();
        }
        private void RaisePropertyChangeEvent(string propertyName)
        {
            // The null check lets the property setters run before anything has subscribed.
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
