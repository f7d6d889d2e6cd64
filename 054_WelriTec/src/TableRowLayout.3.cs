using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class TableRowLayout : LayoutBase2
{
    // Takes the margins from the paddings of the enclosing cell or table, then computes the text box bounds.
    private void ApplyCellPaddings(MarginsF A_0, ref RectangleF A_1)
    {
        TableCell tableCell;
        Table table;
        Paddings paddings;
        TableCell tableCell2;
        Table table2;
        Paddings paddings2;

        // Case A: inside a table cell. Use the cell paddings, else the table paddings.
        if (grid.Owner != null &&
            grid.Owner.Owner != null &&
            grid.Owner.Owner.Owner != null &&
            grid.Owner.Owner.Owner is Table &&
            !(grid.Owner.Owner.Owner as Table).IsSDTTable)
        {
            tableCell = grid.Owner as TableCell;
            table = grid.Owner.Owner.Owner as Table;

            // Cell paddings win over table paddings; when both are empty, a new Paddings is used
            // instead of the caller's margins.
            if (!tableCell.CellFormat.Paddings.IsEmpty)
                paddings = tableCell.CellFormat.Paddings;
            else if (!table.TableFormat.Paddings.IsEmpty)
                paddings = table.TableFormat.Paddings;
            else
                paddings = new Paddings();

            A_0 = new MarginsF(paddings.Left, paddings.Top, paddings.Right, paddings.Bottom);
        }
        // Case B: text box that is allowed in a table cell. Use the paddings of the enclosing cell or table.
        else if (grid.IsTextBox &&
            grid.IsTextBoxInTable &&
            grid.TextBoxFormat.IsAllowInCell &&
            grid.Owner != null &&
            grid.Owner.Owner != null &&
            grid.Owner.Owner.Owner != null &&
            grid.Owner.Owner.Owner.Owner != null &&
            grid.Owner.Owner.Owner.Owner is Table &&
            !(grid.Owner.Owner.Owner.Owner as Table).IsSDTTable)
        {
            // Here the cell sits two levels above the grid and the table four, one level deeper
            // than in the plain cell case.
            tableCell2 = grid.Owner.Owner as TableCell;
            table2 = grid.Owner.Owner.Owner.Owner as Table;

            if (!tableCell2.CellFormat.Paddings.IsEmpty)
                paddings2 = tableCell2.CellFormat.Paddings;
            else if (!table2.TableFormat.Paddings.IsEmpty)
                paddings2 = table2.TableFormat.Paddings;
            else
                paddings2 = new Paddings();

            A_0 = new MarginsF(paddings2.Left, paddings2.Top, paddings2.Right, paddings2.Bottom);
        }

        // When neither case matches, the margins passed in are used unchanged.
        ComputeTextBoxBounds(grid, A_0, ref A_1);
    }

    private bool ExceedsTextBoxHeight(MarginsF A_0, RectangleF A_1)
    {
        float num = grid.TextBoxFormat.Height;
        // The height is read before the call, and the bounds are then compared by value against
        // it, because A_1 is changed through ref inside ApplyCellPaddings.
        ApplyCellPaddings(A_0, ref A_1);
        // A tolerance of 0.005 keeps float rounding from reporting overflow; only a height larger
        // by more than that counts.
        return FloatComparer.Compare(num, A_1.Height, 0.005) > 0;
    }
}
