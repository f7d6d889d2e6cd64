/*
 * Sets the vertical alignment through ActionExtensions, based on the command parameter's string
 * form. "Top" and "Center" map directly, and any other non-null text maps to Bottom. The base
 * ExecuteAction runs only when a parameter is given. In every case, the grid properties are then
 * refreshed and focus goes back to the spreadsheet.
 */
using System.Windows;

namespace Spire.Spreadsheet.Actions
{
    public class VerticalAlignmentAction : UndoableAction
    {
        public VerticalAlignmentAction(Spreadsheet excelEditorControl)
            : base(excelEditorControl) { }

        /// <summary>
        /// The action is enabled only while the spreadsheet and its properties exist and no cell is
        /// being edited.
        /// </summary>
        public override bool CanExcuteAction(object parameter)
        {
            if (this.AssociatedSpreadsheet != null
                 && this.AssociatedSpreadsheet.SpreadsheetProperties != null
                 && !this.AssociatedSpreadsheet.SpreadsheetProperties.IsEditing)
            {
                return true;
            }
            return false;
        }

        protected override void ExecuteAction(object parameter)
        {
            string alignment = null;

            // A null parameter skips both the alignment change and the base call, but the refresh
            // and focus below still run.
            if (parameter != null)
            {
                alignment = parameter.ToString();

                if (alignment == "Top")
                {
                    ActionExtensions.SetVerticalAlignment(AssociatedSpreadsheet, VerticalAlignment.Top);
                }
                else if (alignment == "Center")
                {
                    ActionExtensions.SetVerticalAlignment(AssociatedSpreadsheet, VerticalAlignment.Center);
                }
                else
                {
                    // Any unmatched text lands here, so "Bottom" and also a value such as "Middle"
                    // both give Bottom.
                    ActionExtensions.SetVerticalAlignment(AssociatedSpreadsheet, VerticalAlignment.Bottom);
                }

                base.ExecuteAction(parameter);
            }

            // The refresh is requested by the property name "VerticalAlignment".
            AssociatedSpreadsheet.SpreadsheetProperties.RefreshGridProperties("VerticalAlignment");
            AssociatedSpreadsheet.Focus();
        }
    }
}
