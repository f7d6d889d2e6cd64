/*
 * Help window whose texts come from a language resource dictionary merged in at load time
 * according to the saved lang setting; a close request only hides it.
 */
using System;
using System.Windows;

namespace ElnoDor
{
    /// <summary>
    /// Interaction logic for Help.xaml
    /// </summary>
    public partial class Help : Window
    {
        public Help()
        {
            InitializeComponent();
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetLanguageDictionary();
        }

        private void SetLanguageDictionary()
        {
            ResourceDictionary dict = new ResourceDictionary();
            // String switch: "UKR" and "ENG" select their own dictionaries, and every other value,
            // including null or a differently cased code, loads RUS.xaml.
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

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Without the cancel the window would be closed for good and a later Show on this
            // instance would throw; hiding keeps it reusable.
            e.Cancel = true;
            this.Hide();
        }
    }
}
