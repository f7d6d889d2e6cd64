/*
 * Helpers that measure a cell's content for vertical alignment. GetContentBounds trims the extra
 * spacing that a lines-only document grid adds to a cell's first line. ExpandVerticalBounds widens
 * a top/bottom span over leaf layout items. GetFloatingBounds grows a cell's bounds by the heights
 * of pictures floating inside it. When the item is not a table cell or the expected structure is
 * missing, GetContentBounds returns its input and GetFloatingBounds an empty rectangle.
 */
#nullable disable
#pragma warning disable
using System;
using System.Drawing;
using System.Linq;

internal partial class TableLayoutEngine : LayoutBase2
{
    private RectangleF GetContentBounds(LayoutItem cell, RectangleF bounds)
    {
        if (cell == null)
        {
            return bounds;
        }

        WelriTec.TableCell tableCell;
        if (cell.GetSource() is WelriTec.TableCell)
        {
            tableCell = cell.GetSource() as WelriTec.TableCell;
        }
        else if (cell.GetSource() is LayoutNode
                 && (cell.GetSource() as LayoutNode).GetOwnerObject() is WelriTec.TableCell)
        {
            tableCell = (cell.GetSource() as LayoutNode).GetOwnerObject() as WelriTec.TableCell;
        }
        else
        {
            tableCell = null;
        }

        if (tableCell == null)
        {
            return bounds;
        }

        WelriTec.Section currentSection = tableCell.GetOwnerSection();
        // Only sections whose grid pitch is LinesOnly get any trimming.
        if (currentSection == null
            || currentSection.PageSetup.PitchType != WelriTec.Documents.GridPitchType.LinesOnly)
        {
            return bounds;
        }

        LayoutItem firstChild = cell.GetChildren().GetFirst();
        if (firstChild == null)
        {
            return bounds;
        }

        bool isParagraph = firstChild.GetSource() is WelriTec.Documents.Paragraph
                           || (firstChild.GetSource() is LayoutNode
                               && (firstChild.GetSource() as LayoutNode).GetOwnerObject() is WelriTec.Documents.Paragraph);
        if (!isParagraph)
        {
            return bounds;
        }

        // Only the first line of the first paragraph is examined.
        LayoutItem line = cell.GetChildren().GetFirst().GetChildren().GetFirst();
        if (line == null || !(line.GetLineHeight() > 0f))
        {
            return bounds;
        }

        // The spacing above the line height is measured in grid pitches. Example: box 30, line
        // height 15, pitch 18 gives 15 / 18 ≈ 0.83, which is above the 0.5 threshold, so trimming
        // goes ahead.
        float lineDifference = line.GetBounds().Height - line.GetLineHeight();
        float lineHeight = lineDifference / currentSection.PageSetup.LinePitch;
        if (FloatComparer.Compare((double)lineHeight, 0.5, 0.005) <= 0)
        {
            return bounds;
        }

        FontMetrics cellProperties = line.GetFontMetrics();
        // When font metrics exist, ascent plus descent stay inside the content. Continuing the
        // example, ascent + descent of 12 leaves 3 to remove from the height.
        if (cellProperties.HasMetrics() && cellProperties.GetAscent() > 0d)
        {
            lineDifference -= (float)(cellProperties.GetAscent() + cellProperties.GetDescent());
        }

        bounds.Height = bounds.Height - lineDifference;
        return bounds;
    }

    /// <summary>
    /// Recurses through nested items, but treats a nested table as a leaf so that its whole box
    /// counts. The top and bottom values can only widen.
    /// </summary>
    private void ExpandVerticalBounds(LayoutItem item, ref float top, ref float bottom)
    {
        foreach (LayoutItem child in item.GetChildren())
        {
            if (child.GetChildren().Count != 0 && !(child.GetSource() is WelriTec.Table))
            {
                ExpandVerticalBounds(child, ref top, ref bottom);
            }
            else
            {
                top = Math.Min(top, child.GetBounds().Top);
                bottom = Math.Max(bottom, child.GetBounds().Bottom);
            }
        }
    }

    private RectangleF GetFloatingBounds(LayoutItem cell)
    {
        if (cell == null)
        {
            return default(RectangleF);
        }

        bool isTableCell = cell.GetSource() is WelriTec.TableCell
                           || (cell.GetSource() is LayoutNode
                               && (cell.GetSource() as LayoutNode).GetOwnerObject() is WelriTec.TableCell);
        if (!isTableCell)
        {
            return default(RectangleF);
        }

        RectangleF bounds = cell.GetBounds();
        int childCount = cell.GetChildren().Count;
        for (int i = 0; i < childCount; i++)
        {
            LayoutItem paragraph = cell.GetChildren().GetItem(i);
            if (!(paragraph.GetSource() is WelriTec.Documents.Paragraph) || paragraph.GetChildren().Count <= 0)
            {
                continue;
            }

            // When the paragraph's first child is itself a paragraph item, the pictures are looked
            // for one level deeper.
            LayoutItem container = paragraph.GetChildren().GetItem(0).GetSource() is WelriTec.Documents.Paragraph
                ? paragraph.GetChildren().GetItem(0)
                : paragraph;

            int itemCount = container.GetChildren().Count;
            for (int j = 0; j < itemCount; j++)
            {
                WelriTec.Fields.DocPicture picture = container.GetChildren().GetItem(j).GetSource() as WelriTec.Fields.DocPicture;
                // Inline pictures and pictures not laid out in the cell do not float inside it, so
                // they add nothing.
                if (picture == null
                    || picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline
                    || !picture.LayoutInCell)
                {
                    continue;
                }

                // The location and width stay the same while each picture's height is added.
                // Example: a 40-high cell with pictures 20 and 30 becomes 90.
                bounds = new RectangleF(bounds.Location,
                    new SizeF(bounds.Width, bounds.Height + container.GetChildren().GetItem(j).GetBounds().Height));
            }
        }

        return bounds;
    }
}
