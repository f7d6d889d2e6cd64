/*
 * Drives the fill-options drop-down for the grid's fill marker. When the template is applied, it
 * hooks every radio button in the list box. Checking one passes that button's text to the
 * controller's auto-fill and closes the split button's drop-down.
 */
using Spire.Windows.Controls;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Spire.Spreadsheet
{
    [DesignTimeVisible(false)]
    internal class FillDropDownItem : Control
    {
        /// <summary>
        /// Receives the chosen fill option. It is set only by the constructor.
        /// </summary>
        private GridExcelMarkerMouseController _controller;
        private SplitButtonAdv splitButton;
        static FillDropDownItem() {
            // The default style key points at this type, so the style keyed by FillDropDownItem
            // supplies the template and its named parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FillDropDownItem), new FrameworkPropertyMetadata(typeof(FillDropDownItem)));
        }
        internal FillDropDownItem(GridExcelMarkerMouseController controller) {
            _controller = controller;
        }
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            splitButton = this.GetTemplateChild("PART_SplitButton") as SplitButtonAdv;
            System.Windows.Controls.ListBox ItemListBox = this.GetTemplateChild("PART_radioButton_listbox") as System.Windows.Controls.ListBox;
            // The template must supply a list box whose items are ListBoxItems holding
            // RadioButtons. Any other item makes a cast yield null and this loop throw.
            for (int i = 0; i < ItemListBox.Items.Count; i++) {
                (((ItemListBox.Items[i] as System.Windows.Controls.ListBoxItem).Content as System.Windows.Controls.RadioButton)).Checked += FillDropDownItem_Checked;
            }
        }
        private void FillDropDownItem_Checked(object sender, RoutedEventArgs e) {
            _controller.ProcessAutoFill((e.OriginalSource as System.Windows.Controls.RadioButton).Content.ToString());
            splitButton.IsDropDownOpen = false;
        }
    }
}
