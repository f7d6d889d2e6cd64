/*
 * Window that, on load, merges a language resource dictionary picked from the saved lang setting
 * into its own resources, and hides rather than closes when the user closes it.
 */
using System;
using System.Windows;

namespace ElnoDor
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {
        public About()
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
            // Matching is exact and case-sensitive: only "UKR" and "ENG" pick their own files, and
            // any other value, null included, falls back to RUS.xaml.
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
            // Cancelling keeps the window alive, because a closed WPF window cannot be shown
            // again.
            e.Cancel = true;
            this.Hide();
        }
    }
}
