/*
 * Opens a dialog for adding or editing the comment on the current cell. CanExcuteAction enables
 * the action only when the spreadsheet and its properties exist and no cell is being edited.
 * ExecuteAction finds the cell, fills the dialog with any existing comment text and picks its
 * title. It shows a validation message instead when there is no current cell, no workbook or no
 * worksheet. The base ExecuteAction runs in both cases.
 */
namespace Spire.Spreadsheet.Actions
{
    using System.Windows;
    using Spire.Spreadsheet.Dialogs;
    using Spire.Spreadsheet.Resources;

    public class InsertCommentAction : UndoableAction
    {
        public InsertCommentAction(Spreadsheet excelEditorControl)
            : base(excelEditorControl) { }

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
            // All three checks must pass before any worksheet is indexed, so an empty workbook
            // never reaches the lookup below.
            if (AssociatedSpreadsheet.SpreadsheetProperties.CurrentCell != null
                && AssociatedSpreadsheet.SpreadSheetInfo.Workbook != null
                && AssociatedSpreadsheet.SpreadSheetInfo.Workbook.Worksheets.Count > 0)
            {
                // The cell is found by the current sheet name and by the row and column taken from
                // CurrentCellStyle, not from CurrentCell.
                var cell = AssociatedSpreadsheet.SpreadSheetInfo.Workbook.Worksheets[AssociatedSpreadsheet.SpreadsheetProperties.CurrentSheetName][AssociatedSpreadsheet.SpreadsheetProperties.CurrentCellStyle.RowIndex, AssociatedSpreadsheet.SpreadsheetProperties.CurrentCellStyle.ColumnIndex];

                InsertCommentWindow window = new InsertCommentWindow() { AssociatedSpreadsheet = this.AssociatedSpreadsheet };

                // With no existing comment, the dialog starts with an empty string rather than
                // null.
                window.Comment = cell.Comment != null ? cell.Comment.Text : string.Empty;
                // The title shows whether an existing comment is being edited or a new one is
                // being created.
                window.Title = cell.Comment != null ? SpreadsheetResourceWrapper.EditComment : SpreadsheetResourceWrapper.NewComment;
                window.ShowDialog();
            }
            else
            {
                MessageBox.Show(SpreadsheetResourceWrapper.ValidationMessage_SelectCellToInsertComment, SpreadsheetResourceWrapper.ValidationMessage_Error);
            }

            base.ExecuteAction(parameter);
        }
    }
}
