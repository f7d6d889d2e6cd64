/*
 * Independent layout helpers: splitting text at marker positions taken from the render state,
 * testing a colour for opaque white, snapping a rectangle's origin onto a 0.75 grid, computing a
 * table cell's usable width, and checking whether the current paragraph is empty for a given
 * bookmark name.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
    private string[] SplitTextByMatches(string text, RenderState state)
    {
        if (state.Markers == null)
        {
            return new string[] { text };
        }
        // Each marker's Width() is used as a cut offset, giving Count+1 pieces. For example,
        // "abcdef" with offsets 2 and 4 becomes "ab", "cd", "ef".
        string[] parts = new string[state.Markers.Count + 1];
        if (state.Markers.Count <= 0)
        {
            parts[0] = text;
            return parts;
        }
        int position = 0;
        int index = 0;
        int count = state.Markers.Count;
        while (index < count)
        {
            MarkerState marker = state.Markers[index];
            // An offset at or past the second-to-last character, or equal to the current position,
            // ends the split. One character is emitted, then the rest of the text, and any later
            // slots stay null.
            if (marker.Width() >= text.Length - 1 || marker.Width() == position)
            {
                parts[index] = text.Substring(position, 1);
                position++;
                parts[index + 1] = text.Substring(position);
                return parts;
            }
            parts[index] = text.Substring(position, marker.Width() - position);
            position = marker.Width();
            if (index == count - 1)
            {
                parts[index + 1] = text.Substring(position);
            }
            index++;
        }
        return parts;
    }

    private bool IsFullyOpaque(Color color)
    {
        // This is true only for opaque white, because all four channels must equal 255.
        return color.A == 255 && color.B == 255 && color.R == 255 && color.G == 255;
    }

    private void ClearState()
    {
    }

    private RectangleF SnapRectangleToGrid(RectangleF bounds, float width, float offsetY)
    {
        float x = bounds.X;
        float y = bounds.Y + offsetY;
        // Remainders of 0.02 or less are treated as already on the grid. For x=10.0, the remainder
        // 0.25 gives 9.75, which passes the 0.03 check.
        if (x % 0.75 != 0.0 && Math.Round(x % 0.75, 2) > 0.02)
        {
            float snappedX = (float)(x - Math.Round(x % 0.75, 2));
            if (snappedX % 0.75 < 0.03)
            {
                x = (float)Math.Round(x - Math.Round(x % 0.75, 2), 2);
            }
            else
            {
                x = (float)Math.Round(x - Math.Round(x % 0.75, 2) - 0.75, 2);
            }
        }
        if (y % 0.75 != 0.0 && Math.Round(y % 0.75, 2) > 0.02)
        {
            float snappedY = (float)(y - Math.Round(y % 0.75, 2));
            if (snappedY % 0.75 < 0.03)
            {
                y = (float)Math.Round(y - Math.Round(y % 0.75, 2), 2);
            }
            else
            {
                y = (float)Math.Round(y - Math.Round(y % 0.75, 2) - 0.75, 2);
            }
        }
        // The width and height grow by however far the origin moved, so the right and bottom edges
        // stay in place.
        width += bounds.X - x;
        float height = bounds.Height + bounds.Y - y;
        return new RectangleF(x, y, width, height);
    }

    private float GetCellInnerWidth(DocumentObject item)
    {
        // The item must be a ParagraphBase whose owner paragraph lies inside a TableCell.
        TableCell tableCell = (item as ParagraphBase).OwnerParagraph.OwnerTextBody as TableCell;
        float spacing = 0f;
        // When cell spacing is set, twice its value is taken back off each side's
        // padding-plus-margin inset.
        if (tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            spacing = tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
        }
        float width = tableCell.LayoutWidth;
        float left = (float)(((IHasIdentity)tableCell).Identity().Paddings.Left + ((IHasIdentity)tableCell).Identity().Margins.Left - spacing);
        float right = (float)(((IHasIdentity)tableCell).Identity().Paddings.Right + ((IHasIdentity)tableCell).Identity().Margins.Right - spacing);
        width = width - left - right;
        return width;
    }

    internal bool IsEmptyBookmarkParagraph(string name)
    {
        return name == BookmarkStart.GetString("", 6)
            && CurrentParagraph != null
            && CurrentParagraph.Text == ""
            && CurrentParagraph.Items.Count == 0;
    }
}
