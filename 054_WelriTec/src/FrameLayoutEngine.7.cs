/*
 * Lays out framed paragraphs and tables and turns each frame into a floating clip shape that
 * surrounding text wraps around. LayoutFrameTable decides whether a table ends a run of content
 * sharing one frame position, sizes and moves the current element, and passes the table's first
 * paragraph to LayoutFrameParagraph. LayoutFrameParagraph records the area and wrapping style and
 * registers a reversed clip shape with the layouter. LayoutFrameContents adds a finished element
 * to the current area and then applies frame spacing, which registers the frame again. The methods
 * share currentElement, layoutArea, frameAreas, wrappingStyles, frameIndex and cellWrapper.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using Spire.Layouting;

internal partial class FrameLayoutEngine : TableLayoutBase
{
    private FrameLayoutState LayoutFrameTable(Table table)
    {
        // Returns Layouting while the frame continues into the next sibling, and Layouted once
        // this table closes it.
        FrameLayoutState state = FrameLayoutState.Layouting;
        RectangleF bounds = currentElement.GetBounds();
        RectangleF clientBounds = (layoutArea as LayoutContext).GetClientBounds();
        // An empty client area is seeded with the element's bounds so later reads of the client
        // bottom have a value.
        if (clientBounds.IsEmpty)
        {
            (layoutArea as LayoutContext).SetClientBounds(bounds);
        }

        // The frame ends after the last sibling, or before a sibling that is not framed or has a
        // different FrameX or FrameY.
        bool endsFrame = table.NextSibling == null;
        if (!endsFrame)
        {
            Paragraph nextParagraph = table.NextSibling as Paragraph;
            Table nextTable = table.NextSibling as Table;
            if (nextParagraph != null)
            {
                endsFrame = !nextParagraph.Format.IsFrame
                    || table.FrameFormat.FrameX != nextParagraph.Format.FrameX
                    || table.FrameFormat.FrameY != nextParagraph.Format.FrameY;
            }
            else if (nextTable != null)
            {
                endsFrame = !nextTable.IsFrame
                    || table.FrameFormat.FrameX != nextTable.FrameX
                    || table.FrameFormat.FrameY != nextTable.FrameY;
            }
        }

        if (endsFrame)
        {
            // Height is only adjusted when the frame is closed and a frame height is set.
            if (table.FrameFormat.FrameHeight != 0)
            {
                ushort heightValue = (ushort)table.FrameFormat.FrameHeight;
                // With the high bit set the height is a minimum. For example, bottom 200 and
                // cursor Y 150 give a used height of 50, so with FrameHeightEx 80 the bounds grow
                // by 30.
                bool isMinimumHeight = (heightValue & 0x8000) != 0;
                if (isMinimumHeight)
                {
                    float usedHeight = bounds.Bottom - (layoutArea as LayoutContext).GetCursor().Y;
                    if (usedHeight < table.FrameFormat.FrameHeightEx)
                    {
                        bounds.Height += table.FrameFormat.FrameHeightEx - usedHeight;
                    }
                }
                else
                {
                    // Otherwise the bounds stretch so their bottom meets the client bottom. For
                    // example, a bottom of 120 against a client bottom of 300 adds 180 to the
                    // height.
                    RectangleF contextBounds = (layoutArea as LayoutContext).GetClientBounds();
                    bounds.Height = bounds.Height + contextBounds.Bottom - bounds.Bottom;
                }
                currentElement.SetBounds(bounds);
            }
            state = FrameLayoutState.Layouted;
        }

        // Position and wrapping come from the first paragraph of the first cell, so the table
        // needs at least one row, one cell and one paragraph.
        ApplyFrameShift(table.Rows[0].Cells[0].Paragraphs[0].Format.FrameX);
        ApplyFrameOffset(table.Rows[0].Cells[0].Paragraphs[0].Format.FrameY);
        LayoutFrameParagraph(table.Rows[0].Cells[0].Paragraphs[0], currentElement.GetBounds());
        return state;
    }

    private void LayoutFrameContents(FrameLayoutState state, LayoutElement element)
    {
        // Nothing is added while the frame is still open.
        if (element == null || state == FrameLayoutState.Layouting)
        {
            return;
        }

        Paragraph paragraph;
        if (element.GetEntity() is Paragraph)
        {
            paragraph = element.GetEntity() as Paragraph;
        }
        else if (element.GetEntity() is CellWrapper && (element.GetEntity() as CellWrapper).GetInnerEntity() is Paragraph)
        {
            paragraph = (element.GetEntity() as CellWrapper).GetInnerEntity() as Paragraph;
        }
        else
        {
            paragraph = null;
        }

        // For a table, the first paragraph of its first cell replaces any paragraph found above.
        if (element.GetEntity() is Table)
        {
            paragraph = (element.GetEntity() as Table).Rows[0].Cells[0].Paragraphs[0];
        }

        GetLayouter().GetCurrentArea().AddElement(element);

        if (element.GetChildren().Count > 0
            && element.GetChildren()[0].GetEntity() is Paragraph
            && paragraph != null
            && paragraph.Format.IsFrame
            && paragraph.Format.FrameHeightRule == FrameSizeRule.Exact)
        {
            RectangleF clientBounds = GetLayouter().GetCurrentArea().GetClientBounds();
            // Both heights are rounded to two decimals so tiny float differences do not trigger
            // the resize.
            if (Math.Round((double)clientBounds.Height, 2) > Math.Round((double)paragraph.Format.FrameHeightEx, 2))
            {
                float height = paragraph.Format.FrameHeightEx - GetLayouter().GetCurrentArea().GetClientBounds().Height;
                int count = element.GetChildren().Count;
                for (int i = 0; i < count; i++)
                {
                    LayoutElement child = element.GetChildren()[i];
                    RectangleF childBounds = child.GetBounds();
                    child.SetBounds(new RectangleF(childBounds.Location, new SizeF(childBounds.Width, height)));
                }
            }
        }

        // Spacing runs only for a closed frame whose paragraph is framed.
        if (state == FrameLayoutState.Layouted && paragraph != null && paragraph.Format.IsFrame)
        {
            ApplyFrameSpacing(paragraph);
        }
    }

    private void LayoutFrameParagraph(Paragraph paragraph, RectangleF area)
    {
        if (paragraph == null)
        {
            return;
        }

        // The area and wrapping style are recorded before the early return below, so paragraphs
        // inside cells still add an entry to both lists.
        frameAreas.Add(area);
        if (paragraph.Format.WrapFrameAround)
        {
            wrappingStyles.Add(TextWrappingStyle.Square);
        }
        else
        {
            wrappingStyles.Add(TextWrappingStyle.TopAndBottom);
        }

        DocumentObject owner = paragraph;
        if (paragraph.IsInCell)
        {
            // Walks up the owners to the nearest enclosing table, if there is one.
            while (owner != null && !(owner is Table))
            {
                owner = owner.Owner;
            }
        }

        // Inside a cell, no shape is registered when no table owns the paragraph or when that
        // table wraps text around itself.
        if (paragraph.IsInCell && (!(owner is Table) || (owner as Table).TableFormat.WrapTextAround))
        {
            return;
        }

        ParagraphFormat format = paragraph.Format;
        RectangleF frameBounds = GetFrameBounds(paragraph, area);
        // With an exact frame width, the area takes the frame's width. A paragraph outside a cell
        // also takes the frame's X.
        if (paragraph.Format.FrameWidthRule == FrameSizeRule.Exact)
        {
            if (paragraph.IsInCell)
            {
                area = new RectangleF(area.Location, new SizeF(frameBounds.Width, area.Height));
            }
            else
            {
                area = new RectangleF(new PointF(frameBounds.X, area.Y), new SizeF(frameBounds.Width, area.Height));
            }
        }

        ClipRegionShape shape = new ClipRegionShape();
        RectangleF shapeBounds = area;
        // The distances are divided by 20 and added on every side. A horizontal value of 40 gives
        // 2, so the shape moves 2 left and grows 4 wider.
        float horizontalDistance = format.FrameHorizontalDistanceFromText != 0 ? format.FrameHorizontalDistanceFromText / 20f : 0f;
        float verticalDistance = format.FrameVerticalDistanceFromText != 0 ? format.FrameVerticalDistanceFromText / 20f : 0f;
        shapeBounds = new RectangleF(shapeBounds.X - horizontalDistance, shapeBounds.Y - verticalDistance, shapeBounds.Width + horizontalDistance * 2f, shapeBounds.Height + verticalDistance * 2f);
        shape.Bounds(shapeBounds);
        // The shape is reversed and is filled only when the layouter reports that it is empty.
        shape.IsReversed(true);
        shape.IsFilled(GetLayouter().IsEmpty());

        // Square wrapping needs WrapFrameAround, plus either a width rule other than AtLeast or a
        // drop cap. All other cases wrap top and bottom.
        if (format.WrapFrameAround
            && (paragraph.Format.FrameWidthRule != FrameSizeRule.AtLeast || paragraph.Format.DropCapPosition != DropCapPosition.None))
        {
            shape.Transform().SetWrapping(TextWrappingStyle.Square);
            shape.Transform().SetWrapping(TextWrappingType.Both);
        }
        else
        {
            shape.Transform().SetWrapping(TextWrappingStyle.TopAndBottom);
            shape.Transform().SetWrapping(TextWrappingType.Both);
        }

        GetLayouter().GetFloatingShapes().Register(shape);
    }

    protected virtual void ApplyFrameShift(short position)
    {
    }

    private void ApplyFrameSpacing(Paragraph paragraph)
    {
        RectangleF clientBounds = GetLayouter().GetCurrentArea().GetClientBounds();
        ParagraphFormat format = paragraph.Format;
        // An exact-height frame moves by its declared height, and any other frame moves by the
        // current client height.
        float height = format.IsFrame && format.FrameHeightRule == FrameSizeRule.Exact
            ? format.FrameHeightEx
            : clientBounds.Height;
        short verticalPosition = format.FrameY;

        // For FrameY -20 or -12 the area moves up by the full height, and for -8 it moves up by
        // half. Other values leave it in place.
        if (verticalPosition == -20 || verticalPosition == -12)
        {
            GetLayouter().GetCurrentArea().Offset(0d, (double)(-height), true, true);
        }
        else if (verticalPosition == -8)
        {
            GetLayouter().GetCurrentArea().Offset(0d, (double)(-height / 2f), true, true);
        }

        // The frame area is registered again at the shifted client bounds.
        LayoutFrameParagraph(paragraph, GetLayouter().GetCurrentArea().GetClientBounds());
    }

    private void ApplyFrameOffset(short position)
    {
        RectangleF bounds = currentElement.GetBounds();
        // Uses the same FrameY cases as ApplyFrameSpacing, but moves currentElement by its own
        // height.
        if (position == -20 || position == -12)
        {
            currentElement.Offset(0d, (double)(-bounds.Height), true);
        }
        else if (position == -8)
        {
            currentElement.Offset(0d, (double)(-bounds.Height / 2f), true);
        }
    }

    protected virtual void ResetFrameState()
    {
    }

    protected bool MoveToNextFrame()
    {
        // A frameIndex of -1 means no frame is active. Once the last item is reached, the index
        // resets to -1 and returns false. With three items, index 1 moves to 2 and returns true,
        // while index 2 resets to -1.
        if (frameIndex <= -1 || frameIndex >= Container().GetCount() - 1)
        {
            frameIndex = -1;
            return false;
        }

        frameIndex++;
        return true;
    }

    protected void BindFrameCursor(LayoutItem2 item)
    {
        // The wrapper binds the container and item at the current frameIndex, so MoveToNextFrame
        // should run before this call.
        cellWrapper = new CellWrapper(Container(), item, frameIndex);
    }

    protected void LayoutChild(TableLayoutBase child)
    {
        int key = 7;
        // Dispatches on the child's layout state. An Unknown state is copied to this layout, and
        // unlisted states are ignored.
        switch (child.GetLayoutState())
        {
            case LayoutState.NotFitted:
                ApplyLayoutState(child);
                RectangleHelper.SetName(ColumnCollection.ResolveText("", key));
                return;
            case LayoutState.Fitted:
                LayoutSection(child);
                return;
            case LayoutState.Splitted:
                RectangleHelper.SetName(ColumnCollection.ResolveText("", key));
                LayoutFloatingObject(child);
                return;
            case LayoutState.Unknown:
                layoutState = LayoutState.Unknown;
                return;
            case LayoutState.Breaked:
                ResolveAnchor(child);
                return;
            default:
                return;
        }
    }

    protected virtual void BeginChildLayout(TableLayoutBase child)
    {
        RectangleF bounds = ColumnBounds.GetBounds();
        // Flowing paragraphs and standalone frame tables start from the layout context's client
        // bounds instead of the column bounds.
        if ((child.GetEntity() is Paragraph && IsFlowingParagraph(child.GetEntity() as Paragraph))
            || (child.GetEntity() is Table && IsStandaloneFrameTable(child.GetEntity() as Table)))
        {
            bounds = (layoutArea as LayoutContext).GetClientBounds();
        }

        // A CellFitLayout child gets this layout as its filter before its element is created.
        if (child is CellFitLayout)
        {
            (child as CellFitLayout).SetFilter(this);
        }

        currentElement = child.CreateElement(bounds);
    }
}
