/*
 * Picks the inner margins for the current item's text box from the enclosing table cell's
 * paddings, falling back to the table's paddings and then to default paddings, and passes them on
 * to position the text box within bounds. A height check reuses that step and reports whether the
 * text box's stated height is larger than the resulting bounds height.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class TableLayoutEngine : LayoutBase
{

    private void ComputeMargins(MarginsF margins, ref RectangleF bounds)
    {
        // The item's owner is treated as the cell only when three levels up is a Table that is not
        // an SDT table.
        if (this.currentItem.Owner != null
            && this.currentItem.Owner.Owner != null
            && this.currentItem.Owner.Owner.Owner != null
            && this.currentItem.Owner.Owner.Owner is Table
            && !(this.currentItem.Owner.Owner.Owner as Table).IsSDTTable)
        {
            TableCell cell = this.currentItem.Owner as TableCell;
            Table table = this.currentItem.Owner.Owner.Owner as Table;
            Paddings paddings;
            // Cell paddings take priority over table paddings; a new Paddings is used only when
            // both are empty.
            if (!cell.CellFormat.Paddings.IsEmpty)
                paddings = cell.CellFormat.Paddings;
            else if (!table.TableFormat.Paddings.IsEmpty)
                paddings = table.TableFormat.Paddings;
            else
                paddings = new Paddings();
            margins = new MarginsF(paddings.Left, paddings.Top, paddings.Right, paddings.Bottom);
        }
        else if (this.currentItem.IsTextBox
            && this.currentItem.IsTextBoxInTable
            && this.currentItem.TextBoxFormat.IsAllowInCell
            && this.currentItem.Owner != null
            && this.currentItem.Owner.Owner != null
            && this.currentItem.Owner.Owner.Owner != null
            && this.currentItem.Owner.Owner.Owner.Owner != null
            && this.currentItem.Owner.Owner.Owner.Owner is Table
            && !(this.currentItem.Owner.Owner.Owner.Owner as Table).IsSDTTable)
        {
            // For a text box allowed in a cell, the chain is one level deeper: the owner's owner
            // is the cell and four levels up is the table.
            TableCell cell = this.currentItem.Owner.Owner as TableCell;
            Table table = this.currentItem.Owner.Owner.Owner.Owner as Table;
            Paddings paddings;
            if (!cell.CellFormat.Paddings.IsEmpty)
                paddings = cell.CellFormat.Paddings;
            else if (!table.TableFormat.Paddings.IsEmpty)
                paddings = table.TableFormat.Paddings;
            else
                paddings = new Paddings();
            margins = new MarginsF(paddings.Left, paddings.Top, paddings.Right, paddings.Bottom);
        }
        // This runs in every case; when neither branch matches, the margins passed in are used as
        // they are.
        ComputeTextBoxPosition(this.currentItem, margins, ref bounds);
    }

    private bool ExceedsTextBoxHeight(MarginsF margins, RectangleF bounds)
    {
        float height = this.currentItem.TextBoxFormat.Height;
        // The bounds here is this method's own copy, so any change made through the ref stays
        // local to the check.
        ComputeMargins(margins, ref bounds);
        // A positive comparison result, with a tolerance of 0.005, means the text box's stated
        // height is larger than the computed bounds height.
        if (FloatComparer.Compare((double)height, (double)bounds.Height, 0.005) > 0)
            return true;
        return false;
    }


}
