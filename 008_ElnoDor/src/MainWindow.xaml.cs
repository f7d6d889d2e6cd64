using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ElnoDor
{
    /// <summary>
    /// Main window: the script is typed here and split into blocks at blank lines; Window1 plays
    /// the blocks on the chosen monitor, pausing after each one.
    /// </summary>
    public partial class MainWindow : Window
    {
        // Scroll steps per screen height for each text size, and milliseconds a step for each speed.
        public int[] speed_arr = { 40, 30, 20, 15 };
        public int[] timer_arr = { 60, 45, 30, 20 };
        public List<TextBlock> block_text = new List<TextBlock>();
        public int c_index;

        Window1 f2;
        About about;
        Help help;
        feedback fb;
        bool playing;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            lang_cb.SelectedIndex = Math.Max(0, new[] { "RUS", "UKR", "ENG" }.ToList().IndexOf(Properties.Settings.Default.lang));
            SetLanguageDictionary();
            for (int i = 0; i < System.Windows.Forms.Screen.AllScreens.Length; i++)
                monitor_cb.Items.Add(i);
            monitor_cb.SelectedItem = Properties.Settings.Default.monitor;

            f2 = new Window1();
            f2.Show();
            // Until the program is activated, only the activation window can be used.
            if (!Properties.Settings.Default.first)
            {
                IsEnabled = false;
                new index().Show();
            }
        }

        private void SetLanguageDictionary()
        {
            ResourceDictionary dict = new ResourceDictionary();
            switch (Properties.Settings.Default.lang)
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
            Resources.MergedDictionaries.Clear();
            Resources.MergedDictionaries.Add(dict);
        }

        /// <summary>
        /// Starts the script from its first block, or pauses and resumes the block being played.
        /// </summary>
        public void Btn_start_Click(object sender, RoutedEventArgs e)
        {
            if (block_text.Count == 0 || c_index > block_text.Count - 1)
            {
                fill_blocks();
                if (block_text.Count == 0)
                    return;
                c_index = 0;
                change_block(0);
                playing = true;
                Btn_start.SetResourceReference(ContentProperty, "pause");
                f2.first_start();
            }
            else if (playing)
            {
                doPause();
            }
            else
            {
                playing = true;
                Btn_start.SetResourceReference(ContentProperty, "pause");
                f2.sbResume();
            }
        }

        public void doPause()
        {
            playing = false;
            Btn_start.SetResourceReference(ContentProperty, "start");
            f2.sbPause();
        }

        /// <summary>
        /// Shows the block that plays next.
        /// </summary>
        public void change_block(int index)
        {
            current_block.Text = block_text[index].Text;
        }

        /// <summary>
        /// Lays the blocks one under another on Window1's scrolling canvas.
        /// </summary>
        private void fill_blocks()
        {
            f2.lb.Children.Clear();
            block_text.Clear();
            double top = 0;
            foreach (string part in Regex.Split(text_in.Text.Trim(), @"\r?\n\s*\r?\n"))
            {
                if (part.Trim().Length == 0)
                    continue;
                TextBlock block = new TextBlock
                {
                    Text = part.Trim(),
                    TextWrapping = TextWrapping.Wrap,
                    Width = f2.getWidth,
                    FontSize = 2.0 * f2.getHeight / speed_arr[msg_size.SelectedIndex],
                    Foreground = Brushes.White,
                    Margin = new Thickness(0, top, 0, 0)
                };
                f2.lb.Children.Add(block);
                f2.lb.UpdateLayout();
                top += block.ActualHeight;
                block_text.Add(block);
            }
        }

        private void Monitor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (monitor_cb.SelectedItem == null)
                return;
            Properties.Settings.Default.monitor = (int)monitor_cb.SelectedItem;
            Properties.Settings.Default.Save();
        }

        private void Lang_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Properties.Settings.Default.lang = (string)((ComboBoxItem)lang_cb.SelectedItem).Content;
            Properties.Settings.Default.Save();
            SetLanguageDictionary();
        }

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            (help = help ?? new Help()).Show();
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            (about = about ?? new About()).Show();
        }

        private void Feedback_Click(object sender, RoutedEventArgs e)
        {
            (fb = fb ?? new feedback()).Show();
        }

        /// <summary>
        /// The other windows only hide when closed, so closing this one ends the program.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Application.Current.Shutdown();
        }
    }
}
