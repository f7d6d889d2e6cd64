/*
 * Builds the formatting text for one table row as a run of tokens, each prefixed with
 * this.separator. SerializeRow covers the row's table-level, indent, style-border, height, width,
 * grid, padding, alignment and border settings, then emits one line per cell through
 * FormatCellFormat. Placement of a floating table is added only for rows with WrapTextAround:
 * SerializeRowProperties then chains the relation and position helpers and SerializePositioning.
 * The field indentTwips is shared state that SerializeRow sets just before the cell loop and
 * resets to 0 after it.
 */
using System;
using System.Collections.Generic;

internal partial class DocumentTextExporter
{
    /// <summary>
    /// Precondition: rowFormat.OwnerRow and its OwnerTable must be set, because the indent, border
    /// and cell steps read them without a null check.
    /// </summary>
    private string SerializeRow(WelriTec.Formatting.RowFormat rowFormat)
    {
        using (OutputBuffer buffer = new OutputBuffer())
        {
            WelriTec.TableRow row = rowFormat.OwnerRow;
            buffer.aesp(this.separator + WelriTec.BookmarkStart.b("\u0001?\u0001??<%-?:?=??", 3));
            // This is a reference comparison, so the extra token is written only when this exact
            // row object is the table's LastRow.
            if (row != null && row.OwnerTable != null && (object)row == (object)row.OwnerTable.LastRow)
            {
                buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
            }
            if (row != null && row.IsHeader)
            {
                buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
            }
            if (row != null && row.OwnerTable != null && row.OwnerTable.TableStyleName != null)
            {
                // Each EscapeMap key is compared with the table style name after a fixed substring
                // is removed from it. The value of every matching entry is written, not just the
                // first.
                foreach (KeyValuePair<string, string> entry in EscapeMap())
                {
                    string styleName = row.OwnerTable.TableStyleName.Replace(WelriTec.BookmarkStart.b("/,.-*&+'\u0001/<.2.+'%2+", 3), string.Empty);
                    if (styleName == entry.Key)
                    {
                        buffer.aesp(entry.Value);
                    }
                }
            }

            buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
            int rowIndent = 0;
            // A RowIndent of float.MinValue acts as a marker. In that case the table's left
            // padding, scaled by 20, is written instead of an integer indent; for example, a
            // padding of 5 gives 100.
            if (rowFormat.OwnerRow.OwnerTable.TableFormat.RowIndent == float.MinValue)
            {
                buffer.aesp(this.separator + WelriTec.BookmarkStart.b("%3%3))-'\t%>,(?9)?:%", 3) + (rowFormat.OwnerRow.OwnerTable.TableFormat.Paddings.Left * 20.0f));
            }
            else
            {
                // Reads Cells[0], so this branch needs at least one cell in the row.
                WelriTec.Formatting.CellFormat firstCellFormat = row.Cells[0].CellFormat;
                WelriTec.Formatting.RowFormat tableFormat = rowFormat.OwnerRow.OwnerTable.TableFormat;
                // Three indent rules apply, each scaled by 20 and rounded. Without key 107 and
                // with a zero RowIndent, the indent is LeftIndent minus the table's left padding.
                // Otherwise it is RowIndent minus the table's padding when the first cell shares
                // the table paddings, or minus the first cell's own left padding. Example:
                // RowIndent 10 and padding 4.5 give (10 - 4.5) * 20 = 110.
                if (!tableFormat.HasKey(107) && tableFormat.RowIndent == 0.0f)
                {
                    rowIndent = (int)Math.Round((tableFormat.LeftIndent - tableFormat.Paddings.Left) * 20.0f);
                }
                else if (firstCellFormat.SamePaddingsAsTable)
                {
                    rowIndent = (int)Math.Round((tableFormat.RowIndent - tableFormat.Paddings.Left) * 20.0f);
                }
                else
                {
                    rowIndent = (int)Math.Round((tableFormat.RowIndent - firstCellFormat.Paddings.Left) * 20.0f);
                }
                buffer.aesp(this.separator + WelriTec.BookmarkStart.b("\u000e$\u000e$\u0010\u000e", 3) + rowIndent.ToString());
            }

            if (row != null && row.OwnerTable != null && row.OwnerTable.TableStyleName != null)
            {
                BorderFormat3 styleFormat = row.OwnerTable.TableStyle.__n4e07408562bedb8b60ce05c1();
                WelriTec.Documents.Borders styleBorders = styleFormat.vox();
                // Borders from the table style are written before the row's own borders further
                // down.
                buffer.aesp(FormatBorders(styleBorders));
            }

            // A CellSpacing above -1 counts as set, and only then is CellSpacingEx written. The
            // LeftIndent token is used only when there is no spacing.
            if (rowFormat.CellSpacing > -1.0f)
            {
                buffer.aesp(FormatTableIndent(rowFormat.CellSpacingEx));
            }
            else if (rowFormat.LeftIndent > 0.0f)
            {
                buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
            }

            // A zero height writes nothing. Otherwise the height is scaled by 20, rounded, and
            // made negative for an Exactly height: 12.3 gives 246, or -246 when exact.
            if (rowFormat.Height != 0.0f)
            {
                int height = (int)Math.Round(row.Height * 20.0f);
                if (row.HeightType == WelriTec.Documents.TableRowHeightType.Exactly && height > 0)
                {
                    height = -height;
                }
                buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3) + height.ToString());
            }

            // The preferred width is written only for rows that are not auto-resized. Percentage
            // values are multiplied by 50, so 40 gives 2000, and Point values are written
            // unscaled; each is paired with a second token. None and Auto write two fixed tokens.
            if (!rowFormat.IsAutoResized && row != null && row.OwnerTable != null)
            {
                switch (row.OwnerTable.PreferredTableWidth.vph())
                {
                    case ImageKind.None:
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
                        break;
                    case ImageKind.Auto:
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
                        break;
                    case ImageKind.Percentage:
                        float percentWidth = row.OwnerTable.PreferredTableWidth.vpg() * 50f;
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3) + percentWidth.ToString());
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
                        break;
                    case ImageKind.Point:
                        float pointWidth = row.OwnerTable.PreferredTableWidth.vpg();
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3) + pointWidth.ToString());
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
                        break;
                }
            }

            if (row != null)
            {
                // GridBefore and GridAfter use the same kind switch, and Auto writes a single
                // token for each. For GridBefore the value follows the kind token, while for
                // GridAfter the value comes first.
                switch (rowFormat.GridBeforeWidth.vph())
                {
                    case ImageKind.None:
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
                        break;
                    case ImageKind.Auto:
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
                        break;
                    case ImageKind.Percentage:
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
                        float percentBefore = rowFormat.GridBeforeWidth.vpg() * 50f;
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3) + percentBefore.ToString());
                        break;
                    case ImageKind.Point:
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
                        float pointBefore = rowFormat.GridBeforeWidth.vpg();
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3) + pointBefore.ToString());
                        break;
                }

                switch (rowFormat.GridAfterWidth.vph())
                {
                    case ImageKind.None:
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
                        break;
                    case ImageKind.Auto:
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
                        break;
                    case ImageKind.Percentage:
                        float percentAfter = rowFormat.GridAfterWidth.vpg() * 50f;
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3) + percentAfter.ToString());
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
                        break;
                    case ImageKind.Point:
                        float pointAfter = rowFormat.GridAfterWidth.vpg();
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3) + pointAfter.ToString());
                        buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
                        break;
                }
            }

            if (rowFormat.LayoutType == WelriTec.LayoutType.AutoFit)
            {
                buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
            }

            if (!rowFormat.Paddings.IsDefault)
            {
                buffer.aesp(FormatPaddings(rowFormat.Paddings, true));
            }

            // Exactly one alignment token is written per row: one for Right, one for Center, and a
            // fallback for any other value.
            if (rowFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Right)
            {
                buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 3));
            }
            else if (rowFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Center)
            {
                buffer.aesp(this.separator + WelriTec.BookmarkStart.b("X\fX\u001a\u0013Y", 3));
            }
            else
            {
                buffer.aesp(this.separator + WelriTec.BookmarkStart.b("\u0013Q\u0013Q\u001f\u0013#", 3));
            }

            WelriTec.Documents.Borders borders = rowFormat.Borders;
            // The row falls back to the table's borders only when the row has no borders, is still
            // at its defaults, and the table does have borders. A row whose borders were changed
            // from the defaults keeps its own.
            if (rowFormat.Borders.NoBorder && rowFormat.Borders.IsDefault && !row.OwnerTable.TableFormat.Borders.NoBorder)
            {
                borders = row.OwnerTable.TableFormat.Borders;
            }
            buffer.aesp(FormatBorders(borders));
            // Floating placement tokens follow the borders and come back empty unless
            // WrapTextAround is set.
            buffer.aesp(SerializeRowProperties(rowFormat));

            // When the row has a containing section and a zero LeftIndent, the cell indent comes
            // from that section's right page margin. Otherwise it comes from the row's LeftIndent.
            // Both are scaled by 20 and rounded, so 36 gives 720.
            WelriTec.Section section = aerp((WelriTec.DocumentObject)row);
            if (section != null && rowFormat.LeftIndent == 0.0f)
            {
                this.indentTwips = (int)Math.Round(section.PageSetup.Margins.Right * 20.0f);
            }
            else
            {
                this.indentTwips = (int)Math.Round(rowFormat.LeftIndent * 20.0f);
            }

            if (row != null)
            {
                int cellCount = row.Cells.Count;
                // Each cell with a non-null CellFormat gets its own line. Null cells are skipped
                // without a placeholder, so output lines need not match cell positions.
                for (int index = 0; index < cellCount; index++)
                {
                    WelriTec.TableCell cell = row.Cells[index];
                    if (cell != null && cell.CellFormat != null)
                    {
                        buffer.aesp(System.Environment.NewLine);
                        buffer.aesp(FormatCellFormat(cell.CellFormat));
                    }
                }
            }

            this.indentTwips = 0;
            // The row text always ends with a newline, even when no cell line was written.
            buffer.aesp(System.Environment.NewLine);
            return buffer.ToString();
        }
    }

    private string SerializeRowProperties(WelriTec.Formatting.RowFormat rowFormat)
    {
        // The order is: horizontal relation, vertical relation, horizontal position, vertical
        // position, distances, then the overlap flag chosen by TableOverlap. Returning an empty
        // string otherwise leaves SerializeRow's output unchanged.
        if (rowFormat.WrapTextAround)
        {
            var buffer = new OutputBuffer();
            buffer.aesp(SerializeHorizontalRelation(rowFormat.Positioning.HorizRelationTo));
            buffer.aesp(FormatVerticalRelation(rowFormat.Positioning.VertRelationTo));
            buffer.aesp(SerializeHorizontalPosition(rowFormat.Positioning.HorizPositionAbs, rowFormat.Positioning.HorizPositionEx));
            buffer.aesp(FormatVerticalPosition(rowFormat.Positioning.VertPositionAbs, rowFormat.Positioning.VertPositionEx));
            buffer.aesp(SerializePositioning(rowFormat.Positioning));
            buffer.aesp(this.separator + WelriTec.BookmarkStart.b("", 16) + (rowFormat.Positioning.TableOverlap ? WelriTec.BookmarkStart.b("", 16) : WelriTec.BookmarkStart.b("", 16)));
            return buffer.ToString();
        }
        return string.Empty;
    }

    private OutputBuffer SerializePositioning(WelriTec.Formatting.RowFormat.TablePositioning positioning)
    {
        OutputBuffer buffer = new OutputBuffer();
        // Each distance is written only when it is nonzero, multiplied by 20 and formatted with
        // float.ToString, so 7.5 gives 150. The order is left, top, right, bottom.
        if (positioning.DistanceFromLeft != 0.0f)
        {
            float left = positioning.DistanceFromLeft * 20f;
            buffer.aesp(this.separator + WelriTec.BookmarkStart.b("\u0004Z\u0004Z\u0018\u00041\u001e&827\u0004\u0018\u0004*)5?\u000f?>.<.", 18) + left.ToString());
        }
        if (positioning.DistanceFromTop != 0.0f)
        {
            float top = positioning.DistanceFromTop * 20f;
            buffer.aesp(this.separator + WelriTec.BookmarkStart.b("\u0004Z\u0004Z\u0018\u00041\u001e&827\u0004\u0018\u0004*)5?\u000f?8-7-(3", 18) + top.ToString());
        }
        if (positioning.DistanceFromRight != 0.0f)
        {
            float right = positioning.DistanceFromRight * 20f;
            buffer.aesp(this.separator + WelriTec.BookmarkStart.b("\u0004Z\u0004Z\u0018\u00041\u001e&827\u0004\u0018\u0004*)5?\u000f?>,('", 18) + right.ToString());
        }
        if (positioning.DistanceFromBottom != 0.0f)
        {
            float bottom = positioning.DistanceFromBottom * 20f;
            buffer.aesp(this.separator + WelriTec.BookmarkStart.b("\u0004Z\u0004Z\u0018\u00041\u001e&827\u0004\u0018\u0004*)5?\u000f? 0().+", 18) + bottom.ToString());
        }
        return buffer;
    }
}
