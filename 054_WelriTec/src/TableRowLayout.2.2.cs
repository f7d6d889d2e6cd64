/*
 * Lays out a text box that belongs to a table cell. When the owner chain leads to a Table that is
 * not an SDT table, the margins come from the enclosing cell's paddings. LayoutTextBoxInCell
 * chooses those margins and passes them, with the bounds, to LayoutTextBox, which updates the
 * bounds by reference. ExceedsLayoutHeight runs that layout on its own copy of the bounds and
 * compares the text box format's height with the height that results.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Drawing;

internal partial class TableRowLayout : LayoutBase2
{
    private void LayoutTextBoxInCell(MarginsF margins, ref RectangleF bounds)
    {
        // The owner three levels up must be a Table that is not an SDT table. In that case
        // rii.Owner is taken as the cell, and its paddings replace the margins passed in.
        if (rii.Owner != null && rii.Owner.Owner != null && rii.Owner.Owner.Owner != null
            && rii.Owner.Owner.Owner is Table && !(rii.Owner.Owner.Owner as Table).IsSDTTable)
        {
            TableCell cell = rii.Owner as TableCell;
            Table table = rii.Owner.Owner.Owner as Table;
            Paddings cellPaddings;
            // The paddings come from the cell if they are not empty, otherwise from the table if
            // not empty, otherwise from a new Paddings.
            if (!cell.CellFormat.Paddings.IsEmpty)
            {
                cellPaddings = cell.CellFormat.Paddings;
            }
            else
            {
                if (!table.TableFormat.Paddings.IsEmpty)
                {
                    cellPaddings = table.TableFormat.Paddings;
                }
                else
                {
                    cellPaddings = new Paddings();
                }
            }
            Paddings paddings = cellPaddings;
            margins = new MarginsF(paddings.Left, paddings.Top, paddings.Right, paddings.Bottom);
        }
        else if (rii.IsTextBox && rii.IsTextBoxInTable && rii.TextBoxFormat.IsAllowInCell
            && rii.Owner != null && rii.Owner.Owner != null && rii.Owner.Owner.Owner != null
            && rii.Owner.Owner.Owner.Owner != null && rii.Owner.Owner.Owner.Owner is Table
            && !(rii.Owner.Owner.Owner.Owner as Table).IsSDTTable)
        {
            // Here the table is four levels up, so the cell is rii.Owner.Owner, one level higher
            // than in the first branch. The same fallback order applies.
            TableCell outerCell = rii.Owner.Owner as TableCell;
            Table outerTable = rii.Owner.Owner.Owner.Owner as Table;
            Paddings outerPaddings;
            if (!outerCell.CellFormat.Paddings.IsEmpty)
            {
                outerPaddings = outerCell.CellFormat.Paddings;
            }
            else
            {
                if (!outerTable.TableFormat.Paddings.IsEmpty)
                {
                    outerPaddings = outerTable.TableFormat.Paddings;
                }
                else
                {
                    outerPaddings = new Paddings();
                }
            }
            Paddings paddings = outerPaddings;
            margins = new MarginsF(paddings.Left, paddings.Top, paddings.Right, paddings.Bottom);
        }
        // When neither branch matches, the caller's margins are used unchanged.
        LayoutTextBox(rii, margins, ref bounds);
    }

    private bool ExceedsLayoutHeight(MarginsF margins, RectangleF bounds)
    {
        // The format height is read before the layout call, so it is compared with the bounds that
        // call produces.
        float height = rii.TextBoxFormat.Height;
        this.LayoutTextBoxInCell(margins, ref bounds);
        // The bounds parameter is a local copy here, so the caller's rectangle does not change.
        // Returns true when cnw gives a positive value for the format height against the laid-out
        // height, with 0.005 as its third argument.
        if (FloatComparer.cnw((double)height, (double)bounds.Height, 0.005) > 0)
        {
            return true;
        }
        return false;
    }
}
