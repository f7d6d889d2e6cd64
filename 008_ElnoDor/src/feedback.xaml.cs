/*
 * Feedback window with clickable labels: two of them open web pages through Process.Start, and one
 * copies the displayed email address to the clipboard. On load it merges a language dictionary
 * chosen from the saved lang setting, and a close request only hides it.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace ElnoDor
{
    /// <summary>
    /// Interaction logic for feedback.xaml
    /// </summary>
    public partial class feedback : Window
    {
        public feedback()
        {
            InitializeComponent();
        }

        private void SetLanguageDictionary()
        {
            ResourceDictionary dict = new ResourceDictionary();
            // Only the exact codes "UKR" and "ENG" get their own files; anything else falls back
            // to RUS.xaml.
            switch (ElnoDor.Properties.Settings.Default.lang)
            {
                case "UKR":
                    dict.Source = new Uri(@"..\Resources\UKR.xaml", UriKind.Relative);
                    break;
                case "ENG":
                    dict.Source = new Uri(@"..\Resources\ENG.xaml", UriKind.Relative);
                    break;
                default:
                    dict.Source = new Uri(@"..\Resources\RUS.xaml", UriKind.Relative);
                    break;
            }

            this.Resources.MergedDictionaries.Add(dict);
        }

        private void con_1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start("http://vendor.example/contacts.html");
        }

        private void site_l_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start("http://vendor.example");
        }

        private void email_l_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Copies whatever the label currently shows, as Unicode text, then confirms with a
            // message box; the label content must be non-null or ToString throws.
            Clipboard.SetText(email_l.Content.ToString(), TextDataFormat.UnicodeText);
            MessageBox.Show("Cкопировано!");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetLanguageDictionary();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Hiding rather than closing keeps this instance showable again.
            e.Cancel = true;
            this.Hide();
        }





    }
}
