/*
 * A WPF wait window that, when loaded, swaps in the language resource dictionary from CfgHandle
 * and then chooses its tip message from TipsIndex. The message is bound to a resource key, so its
 * text comes from that dictionary. Callers set TipsIndex before the window loads, because the tip
 * is chosen only in Window_Loaded.
 */
using comet;

using System.Windows;
using System.Windows.Controls;

namespace comet.WaitDialog
{
    /// <summary>
    /// WaitDialogEx.xaml 的交互逻辑
    /// </summary>
    public partial class WaitDialogEx : System.Windows.Window
    {
        /// <summary>
        /// The default of 11 matches no branch in Window_Loaded, so the tip stays empty unless the
        /// caller sets 16–20, 23 or 24.
        /// </summary>
        public int TipsIndex = 11;

        public WaitDialogEx()
        {
            InitializeComponent();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ResourceDictionary LangDictionary = CfgHandle.GetResourceDictionary(CfgHandle.pLangusge);
            if (LangDictionary != null)
            {
                // Clearing first leaves only the current language dictionary merged; a null
                // dictionary leaves the existing resources untouched.
                if (this.Resources.MergedDictionaries.Count > 0)
                {
                    this.Resources.MergedDictionaries.Clear();
                }
                this.Resources.MergedDictionaries.Add(LangDictionary);
            }

            if (this.TipsIndex == 16)
            {
                // A dynamic resource reference resolves the key against the merged dictionary and
                // follows later changes to it.
                this.TipsText.SetResourceReference(System.Windows.Controls.TextBlock.TextProperty, "Rendering image...");
            }
            else if (this.TipsIndex == 17)
            {
                this.TipsText.SetResourceReference(System.Windows.Controls.TextBlock.TextProperty, "Running,please wait...");
            }
            else if (this.TipsIndex == 18)
            {
                this.TipsText.SetResourceReference(System.Windows.Controls.TextBlock.TextProperty, "Exporting...");
            }
            else if (this.TipsIndex == 19)
            {
                this.TipsText.SetResourceReference(System.Windows.Controls.TextBlock.TextProperty, "Dropping,please wait...");
            }
            else if (this.TipsIndex == 20)
            {
                this.TipsText.SetResourceReference(System.Windows.Controls.TextBlock.TextProperty, "Executing,please wait...");
            }
            else if (this.TipsIndex == 23)
            {
                this.TipsText.SetResourceReference(System.Windows.Controls.TextBlock.TextProperty, "Intelligent diagnostics in progress...");
            }
            else if (this.TipsIndex == 24)
            {
                this.TipsText.SetResourceReference(System.Windows.Controls.TextBlock.TextProperty, "Generating inspection files...");
            }
            else
            {this.TipsText.Text = "";}
        }
    }
}
