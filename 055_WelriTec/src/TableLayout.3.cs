/*
 * Computes where a table's layout sits on the page and how much room it gets. Measured character
 * bounds from BodyLayout are widened by cell spacing and half border widths and stored on the
 * table. Absolutely positioned tables can then be moved down toward the bottom or centre of the
 * section. The layout rectangle is reshaped around page exclusion shapes and the text is laid out
 * again for each change. Column widths are derived from cell offsets, and a fresh container is
 * opened for the next region. Most steps read the shared table, BodyLayout, ColumnLayout,
 * PageExclusions and the parent SectionLayout.
 */
using System;
using System.Collections;
using System.Drawing;

using WelriTec.Documents;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Class representing table layout.
/// </summary>
internal partial class TableLayout : LayoutBase
{
    #region Method

    /// <summary>
    /// Layout table.
    /// </summary>
    private void AdjustTableBounds()
    {
        RectangleF tableBounds ;
        float spacing = 0;
        float left = 0;
        float right = 0;
        float top = 0;
        float bottom = 0;
        // Only when CellSpacing is positive do spacing and border halves apply. For example,
        // spacing 2 with 1-wide borders moves X and Y back by 0.5 and adds 4 + 0.5 + 0.5 = 5 to
        // the width and height.
        tableBounds = BodyLayout.GetCharacterBounds();
        if (table.TableFormat.CellSpacing > 0)
        {
            spacing = table.TableFormat.CellSpacing * 2;
            left = table.TableFormat.Borders.Left.LineWidth/2;
            right = table.TableFormat.Borders.Right.LineWidth/2;
            top = table.TableFormat.Borders.Top.LineWidth / 2;
            bottom = table.TableFormat.Borders.Bottom.LineWidth/2;
        }
        tableBounds.X = tableBounds.X - left;
        tableBounds.Y = tableBounds.Y - top;
        tableBounds.Width = tableBounds.Width + spacing + left + right;
        tableBounds.Height = tableBounds.Height + spacing + top + bottom;
        table.Bounds = tableBounds;
        BodyLayout.WriteRectangle(tableBounds);
        // Vertical repositioning runs only after the final bounds are stored, and never for a
        // split result.
        if (!LayoutResult.IsSplitted && LayoutResult.UseAbsolutePosition)
            PositionVertically();
    }

    /// <summary>
    /// Fit to page.
    /// </summary>
    private RectangleF ClampToPage(TextBoxFormat layout, RectangleF tableBounds)
    {
        float xPos = tableBounds.X;
        float yPos = tableBounds.Y;
        SizeF pageSize;
        float pageWidth;
        float pageHeight;
        //Fits the table into page if put outside.
        pageSize = GetLayoutInfo().GetDocument().GetPageSetup().PageSize;
        pageWidth = pageSize.Width;
        pageSize = GetLayoutInfo().GetDocument().GetPageSetup().PageSize;
        pageHeight = pageSize.Height;
        // With page width 600, X 550 and layout width 100, the table is pulled back to X 500.
        if (tableBounds.X < 0)
            xPos = 0;
        else if ((tableBounds.X + layout.Width) > pageWidth)
            xPos = pageWidth - layout.Width;

        // The bottom overflow test comes before the negative-Y test; a table taller than the
        // page is placed at zero.
        if ((tableBounds.Y + layout.Height) > pageHeight)
            yPos = Math.Max(0, pageHeight - layout.Height);
        else if (tableBounds.Y < 0)
            yPos = 0;

        // An unchanged position yields an all-zero rectangle rather than the input bounds.
        if (xPos == tableBounds.X && yPos == tableBounds.Y)
            return default(RectangleF);

        return new RectangleF(xPos, yPos, tableBounds.Width, tableBounds.Height);
    }

    /// <summary>
    /// Moves an absolutely positioned table vertically within the page.
    /// </summary>
    private void PositionVertically()
    {
        RectangleF charBounds;
        MarginsF pageMargin;
        float xPos = 0f;
        float yPos = 0f;
        float pageHeight = 0f;

        // When no section margins are found, pageHeight stays 0, so the page-relative branch below
        // cannot move the table.
        pageMargin = GetPageMargins();
        if (pageMargin != null)
        {
            pageHeight = (parentLayout as SectionLayout).GetClientBounds().Height + pageMargin.Top + pageMargin.Bottom;
        }
        charBounds = BodyLayout.GetCharacterBounds();
        // yPos becomes the free height left below the table. For example, a client height of 700
        // and a table height of 300 give 400.
        if (charBounds.Height < (parentLayout as SectionLayout).GetClientBounds().Height
            && table.TableFormat.Positioning.VertRelationTo != WelriTec.VerticalRelation.Page)
        {
            float clientHeight = (parentLayout as SectionLayout).GetClientBounds().Height;
            yPos = clientHeight - BodyLayout.GetCharacterBounds().Height;
        }
        else
        {
            charBounds = BodyLayout.GetCharacterBounds();
            if (charBounds.Height < pageHeight)
                yPos = pageHeight - BodyLayout.GetCharacterBounds().Height;
        }

        // These checks come after yPos is computed. Text box tables and tables nested in a cell of
        // a non-SDT table are never moved.
        if (table.IsTextBox)
            return;
        if (table.OwnerTextBody is TableCell
            && (table.OwnerTextBody as TableCell).Owner.Owner is Table
            && !((table.OwnerTextBody as TableCell).Owner.Owner as Table).IsSDTTable)
            return;
        if (yPos == 0f)
            return;

        // Only the Bottom, Outside and Center settings move the table. Center uses half the free
        // height, so 400 becomes 200. xPos is always 0 here.
        if (table.TableFormat.Positioning.VertPositionAbs == WelriTec.VerticalPosition.Bottom
            || table.TableFormat.Positioning.VertPositionAbs == WelriTec.VerticalPosition.Outside)
        {
            BodyLayout.SetPosition(xPos, yPos, false);
        }
        else if (table.TableFormat.Positioning.VertPositionAbs == WelriTec.VerticalPosition.Center)
        {
            BodyLayout.SetPosition(xPos, yPos / 2, false);
        }
    }

    /// <summary>
    /// Gets the margins of the owning section.
    /// </summary>
    /// <returns></returns>
    private MarginsF GetPageMargins()
    {
        Section section = null;
        // The section found by the walk is discarded; only its margins are returned.
        return FindSectionMargins(ref section);
    }

    private MarginsF FindSectionMargins(ref Section parent)
    {
        // A table without an owner falls back to ClonedOwner. The walk climbs owners until it
        // reaches a Section or runs out of owners.
        IDocumentObject myOwner = table.Owner;
        if (myOwner == null)
            myOwner = table.ClonedOwner;
        if (myOwner == null)
            return null;

        while (myOwner.DocumentObjectType != DocumentObjectType.Section && myOwner.Owner != null)
        {
            myOwner = myOwner.Owner;
        }

        Section sec = myOwner as Section;
        if (myOwner.DocumentObjectType != DocumentObjectType.Section || sec == null)
            return null;

        // The ref parameter is set only on success and is left untouched when null is returned.
        parent = sec;
        return sec.PageSetup.Margins;
    }

    private void ResolveExclusions(SizeF availableSpace, ref RectangleF size)
    {
        RectangleF clientBounds;
        RectangleF sibling;

        // Overlapping, behind-text, in-front-of-text and shape-backed text boxes ignore exclusions
        // entirely.
        if (table.IsTextBox && (table.TextBoxFormat.AllowOverlap
            || table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind
            || table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText
            || (table.TextBox as TextBox).ShapeInfo != null))
            return;
        if (PageExclusions.Bounds.Count <= 0)
            return;
        if ((parentLayout as SectionLayout).IsWrappingDisabled() || table.IsFrame)
            return;

        clientBounds = (parentLayout as SectionLayout).GetClientBounds();
        // size is passed by ref, so every move and every ApplyCellSpacing widening carries into
        // later shapes and back to the caller.
        for (int ii = 0; ii < PageExclusions.Bounds.Count; ii++)
        {
            sibling = PageExclusions.Bounds[ii];
            // Shapes more than 16 units clear of the client area horizontally are ignored.
            if (clientBounds.X > sibling.Right + 16 || clientBounds.Right < sibling.X - 16)
                continue;

            float bottom = size.Y + availableSpace.Height;
            // The overlap test checks whether the top or bottom edge of the layout falls inside
            // the shape's vertical span, or the layout spans the whole shape.
            bool overlaps = (size.Y >= sibling.Y && size.Y < sibling.Bottom)
                || (bottom >= sibling.Y && bottom < sibling.Bottom)
                || (size.Y < sibling.Y && bottom >= sibling.Bottom);
            TextWrappingStyle style = PageExclusions.WrappingStyles[ii];

            // This branch covers wrapping styles that flow text beside a shape, as opposed to
            // inline, top-and-bottom, behind or in-front styles.
            if (overlaps
                && style != TextWrappingStyle.Inline
                && style != TextWrappingStyle.TopAndBottom
                && style != TextWrappingStyle.InFrontOfText
                && style != TextWrappingStyle.Behind)
            {
                // The layout starts inside the shape's horizontal span. It moves to the shape's
                // right edge without shrinking, unless under 16 would remain past the shape and
                // the page has no room to the right. For example, X 100, width 400 and a shape
                // spanning 50 to 200 give remaining 300, so X becomes 200.
                if (size.X >= sibling.X && size.X < sibling.Right)
                {
                    float remaining = size.Width - (sibling.Right - size.X);
                    if (remaining < 16 && pageBounds.Right - sibling.Right < size.Width)
                    {
                        // Dropping below the shape keeps the bottom edge fixed. For example, Y
                        // 100, height 500 and shape bottom 250 give Y 250 and height 350.
                        size.Height -= sibling.Bottom - size.Y;
                        size.Y = sibling.Bottom;
                    }
                    else if (table.TableFormat.HorizontalAlignment == RowAlignment.Center)
                    {
                        // Centered tables are placed midway in the free space between the shape
                        // and the page's right edge.
                        float offset = (pageBounds.Right - sibling.Right - size.Width) / 2;
                        size.X = sibling.Right + offset;
                    }
                    else
                    {
                        size.X = sibling.Right;
                    }
                    ApplyCellSpacing(ref size);
                    base.LayoutText(size);
                }
                else if (size.Right - sibling.Left > 0 && size.Right - sibling.Right < size.Width)
                {
                    size.Height -= sibling.Bottom - size.Y;
                    size.Y = sibling.Bottom;
                    ApplyCellSpacing(ref size);
                    base.LayoutText(size);
                }
                else if (sibling.X > size.X && size.Right > sibling.X)
                {
                    size.Width = sibling.X - size.X;
                    if (size.Width >= 16)
                    {
                        ApplyCellSpacing(ref size);
                        base.LayoutText(size);
                    }
                    else
                    {
                        // If the space to the right of the shape is also under 16 points, the
                        // table drops below the shape; otherwise it moves right of the shape.
                        size.Width = ColumnLayout.GetAvailableBounds().Right - sibling.Right;
                        if (size.Width < 16)
                        {
                            size.Height -= sibling.Bottom - size.Y;
                            size.Y = sibling.Bottom;
                        }
                        else
                        {
                            size.X = sibling.Right;
                        }
                        ApplyCellSpacing(ref size);
                        base.LayoutText(size);
                    }
                }
                else if (size.X > sibling.X && size.X > sibling.Right)
                {
                    // The layout lies wholly right of the shape, so it stretches to the right edge
                    // of the available column area.
                    size.Width = ColumnLayout.GetAvailableBounds().Right - size.X;
                    ApplyCellSpacing(ref size);
                    base.LayoutText(size);
                }
                continue;
            }

            // Top-and-bottom wrapping always pushes the layout below an overlapping shape.
            if (overlaps && style == TextWrappingStyle.TopAndBottom)
            {
                size.Height -= sibling.Bottom - size.Y;
                size.Y = sibling.Bottom;
                ApplyCellSpacing(ref size);
                base.LayoutText(size);
            }
        }
    }

    /// <summary>
    /// Widens the layout area to the left by the cell spacing.
    /// </summary>
    /// <param name="layout"></param>
    private void ApplyCellSpacing(ref RectangleF layout)
    {
        // Only the left edge moves, so the right edge stays put. For example, spacing 3 gives X −
        // 6 and width + 6.
        float widthSpace = table.TableFormat.CellSpacing > 0 ? table.TableFormat.CellSpacing * 2 : 0;
        layout = new RectangleF(layout.Left - widthSpace, layout.Top, layout.Width + widthSpace, layout.Height);
    }

    /// <summary>
    /// Computes the column widths from the cell offsets.
    /// </summary>
    private void BuildColumnWidths()
    {
        ArrayList columnBounds;
        int totalCount;

        totalCount = ParentContext.GetColumnCount();
        // Both arrays are sized to the context's column count. ColumnOffsets is allocated but not
        // filled here.
        columnWidths = new double[totalCount];
        ColumnOffsets = new double[totalCount];

        columnBounds = CollectCellOffsets(table);

        // Offsets are treated as running right edges, so each width is the gap to the previous
        // one. For example, offsets 100, 250 and 400 give widths 100, 150 and 150. Columns past
        // the end of the offset list get a width of 0.
        for (int ii = columnWidths.Length - 1; ii >= 1; ii--)
        {
            if (ii >= columnBounds.Count)
                columnWidths[ii] = 0;
            else
                columnWidths[ii] = Convert.ToDouble(columnBounds[ii]) - Convert.ToDouble(columnBounds[ii - 1]);
        }

        // This needs at least one column and one offset; the array and ArrayList indexers throw
        // otherwise.
        columnWidths[0] = Convert.ToDouble(columnBounds[0]);
    }

    private bool TryCreateNextRegion()
    {
        int nextPosition;
        nextPosition = CellIndex + 1;
        if (nextPosition < ParentContext.GetRegionCount())
        {
            // The container is built from CellIndex as it stands after ProcessTableRows returns,
            // not from nextPosition.
            cellIndex = -1;
            ProcessTableRows();
            ContentContainer = new LayoutBox(ParentContext.GetRegion(CellIndex));
            // The new container starts at the available area's top-left corner with zero size and
            // no children.
            ContentContainer.SetBounds(new RectangleF(ColumnLayout.GetAvailableBounds().Location, new SizeF()));
            ContentContainer.GetChildren().Clear();
            return true;
        }
        return false;
    }
    #endregion
}
