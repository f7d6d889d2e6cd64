/*
 * Moves and resizes a tree of layout frames by recursing through the Children() list. Offset moves
 * the bounds field and the Bounds() rectangle, then moves each child according to what it lays
 * out: floating pictures and absolutely positioned tables move only vertically or stay put, and
 * framed paragraphs stay unless forced. Translate subtracts a point from frames, FitToSize clamps
 * width or height on the way down, and UpdateWidth and ExpandWidth sum the widths of the child
 * frames. Offset and Translate both finish with AlignBaseline, which hands one chosen child's
 * extent to every child.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Drawing;

internal partial class FrameLayout : IDisposable
{
    /// <summary>
    /// With children, returns the smallest Top among child frames whose paragraph has a character
    /// Position of 0, skipping children whose Parent().ᜁ().ᜅ() is true; without children, returns
    /// this frame's own Frame().Top. If there are children but none qualify, the result stays
    /// float.MaxValue.
    /// </summary>
    internal float ComputeMinTop()
    {
        RectangleF rectangleF;
        if (Children().Count > 0)
        {
            float num = float.MaxValue;
            foreach (FrameLayout current in Children())
            {
                if (current.Parent().ᜁ().ᜅ())
                {
                    continue;
                }
                ParagraphBase paragraphBase = null;
                // The paragraph is either the parent itself or, for a TextSegment parent, its ᜂ()
                // result; any other parent leaves it null, so that child is ignored.
                if (current.Parent() is ParagraphBase)
                {
                    paragraphBase = current.Parent() as ParagraphBase;
                }
                else if (current.Parent() is TextSegment && (current.Parent() as TextSegment).ᜂ() is ParagraphBase)
                {
                    paragraphBase = (current.Parent() as TextSegment).ᜂ() as ParagraphBase;
                }
                if (paragraphBase != null && paragraphBase.CharacterFormat.Position == 0f)
                {
                    float top = num;
                    rectangleF = current.Frame();
                    num = Math.Min(top, rectangleF.Top);
                }
            }
            return num;
        }
        rectangleF = Frame();
        return rectangleF.Top;
    }

    /// <summary>
    /// A null value is ignored and the current container is kept. Collapsed state only spreads
    /// upward: a collapsed frame marks its container collapsed, but an uncollapsed frame never
    /// clears the container's flag.
    /// </summary>
    public void SetContainer(FrameLayout value)
    {
        if (value != null)
        {
            this.container = value;
            if (!container.IsCollapsed() && IsCollapsed())
            {
                container.IsCollapsed(IsCollapsed());
            }
        }
    }

    /// <summary>
    /// A null value is ignored, so the previous layout info stays in place.
    /// </summary>
    public void SetLayoutInfo(ContainerEntry value)
    {
        if (value != null)
        {
            this.layoutInfo = value;
        }
    }

    /// <summary>
    /// True only for pictures, and for text-box tables, whose wrapping is neither Inline nor
    /// Behind. Every other parent type gives false.
    /// </summary>
    private bool IsAboveText(FrameLayout layout)
    {
        if (layout.Parent() is DocPicture)
        {
            DocPicture picture = layout.Parent() as DocPicture;
            if (picture.TextWrappingStyle != TextWrappingStyle.Inline && picture.TextWrappingStyle != TextWrappingStyle.Behind)
            {
                return true;
            }
            return false;
        }
        if (layout.Parent() is Table)
        {
            Table table = layout.Parent() as Table;
            if (table.IsTextBox && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                return table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind;
            }
        }
        return false;
    }

    /// <summary>
    /// Shifts only the children and leaves this frame's own rectangles as they are, skipping any
    /// child whose Parent().ᜁ().ᜅ() is true.
    /// </summary>
    public void OffsetChildren(double dx, double dy, bool moveFloating)
    {
        for (int i = 0; i < Children().Count; i++)
        {
            if (Children()[i].Parent().ᜁ()
                .ᜅ())
            {
                continue;
            }
            FrameLayout child = Children()[i];
            child.Offset(dx, dy, moveFloating);
        }
    }

    /// <summary>
    /// Non-forced overload, so framed paragraphs outside table cells keep their position.
    /// </summary>
    public void Offset(double dx, double dy, bool moveFloating)
    {
        Offset(dx, dy, moveFloating, false);
    }

    /// <summary>
    /// The bounds field always moves; the Bounds() rectangle moves by the same delta only if it is
    /// not empty. The method then decides, child by child, how far each one follows.
    /// </summary>
    public void Offset(double dx, double dy, bool moveFloating, bool force)
    {
        bounds = new RectangleF(new PointF((float)((double)bounds.X + dx), (float)((double)bounds.Y + dy)), bounds.Size);
        RectangleF rectangleF = Bounds();
        if (!rectangleF.IsEmpty)
        {
            Bounds(new RectangleF(new PointF((float)((double)Bounds().X + dx), (float)((double)Bounds().Y + dy)), Bounds().Size));
        }
        for (int i = 0; i < Children().Count; i++)
        {
            // Runs once per child, so it does nothing when there are no children. For a cell in a
            // table that is not a text box, it passes the already shifted bounds.Y to the cell's
            // ᜁ() result cast to IPositionTarget.
            if (currentNode is TableCell && !(currentNode as TableCell).OwnerRow.OwnerTable.IsTextBox)
            {
                (currentNode.ᜁ() as IPositionTarget).ᜅ(bounds.Y);
            }
            FrameLayout child = Children()[i];
            if (child == null)
            {
                continue;
            }
            Table table = child.Parent() as Table;
            // An absolutely positioned table moves only when it is placed relative to a paragraph
            // and moveFloating is set. An inline-wrapped text box then moves both ways, and any
            // other table moves by dy alone.
            if (table != null && ((IFloatingItem)table).ᜁ().UseAbsolutePosition)
            {
                if (((IFloatingItem)table).ᜁ().TablePosition.VertRelationTo == VerticalRelation.Paragraph && moveFloating)
                {
                    if (table.IsTextBox && (table.TextBox as TextBox).ShapeInfo != null
                        && (table.TextBox as TextBox).ShapeInfo.TextWrappingStyle == TextWrappingStyle.Inline)
                    {
                        child.Offset(dx, dy, moveFloating);
                    }
                    else
                    {
                        child.Offset(0.0, dy, moveFloating);
                    }
                }
                continue;
            }
            if (child.Parent() is TableCell)
            {
                // RectangleF is a struct, so each line rectangle is changed as a copy and has to
                // be written back into the list.
                for (int num = 0; num < child.LineRectangles().Count; num++)
                {
                    RectangleF value = child.LineRectangles()[num];
                    value.X = (float)((double)value.X + dx);
                    value.Y = (float)((double)value.Y + dy);
                    child.LineRectangles()[num] = value;
                }
            }
            DocPicture docPicture = child.Parent() as DocPicture;
            if (docPicture != null && docPicture.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                // Non-inline pictures follow only vertically, and only when anchored to a
                // paragraph, a line or the bottom margin area with moveFloating set. For example,
                // dx=5 and dy=10 moves such a picture by (0, 10).
                if ((docPicture.VerticalOrigin == VerticalOrigin.Paragraph
                    || docPicture.VerticalOrigin == VerticalOrigin.Line
                    || docPicture.VerticalOrigin == VerticalOrigin.BottomMarginArea) && moveFloating)
                {
                    child.Offset(0.0, dy, moveFloating);
                }
                continue;
            }
            if (!force && child.Parent() is Paragraph)
            {
                Paragraph paragraph = child.Parent() as Paragraph;
                // Unless forced, a framed paragraph outside a cell is left where it is unless its
                // FrameVerticalPos is 2.
                if (!paragraph.IsInCell && paragraph.Format.IsFrame && paragraph.Format.FrameVerticalPos != 2)
                {
                    continue;
                }
            }
            child.Offset(dx, dy, moveFloating, force);
        }
        AlignBaseline();
    }

    /// <summary>
    /// Subtracts the offset from this frame's Frame. Bounds is changed only when both Frame and
    /// Bounds are non-empty. Children that have children of their own recurse; for leaf children,
    /// only a non-empty Frame moves. For example, an offset of (3, 4) moves a frame at (10, 20) to
    /// (7, 16).
    /// </summary>
    public void Translate(PointF offset)
    {
        RectangleF rectangleF = Frame();
        if (!rectangleF.IsEmpty)
        {
            rectangleF = Frame();
            rectangleF = new RectangleF(rectangleF.X - offset.X, rectangleF.Y - offset.Y,
                rectangleF.Width, rectangleF.Height);
            Frame(rectangleF);
            rectangleF = Bounds();
            if (!rectangleF.IsEmpty)
            {
                rectangleF = new RectangleF(rectangleF.X - offset.X, rectangleF.Y - offset.Y,
                    rectangleF.Width, rectangleF.Height);
                Bounds(rectangleF);
            }
        }
        for (int i = 0; i < Children().Count; i++)
        {
            if (Children()[i].Children().Count > 0)
            {
                Children()[i].Translate(offset);
            }
            else
            {
                rectangleF = Children()[i].Frame();
                if (!rectangleF.IsEmpty)
                {
                    rectangleF = new RectangleF(rectangleF.X - offset.X, rectangleF.Y - offset.Y,
                        rectangleF.Width, rectangleF.Height);
                    Children()[i].Frame(rectangleF);
                }
            }
        }
        AlignBaseline();
    }

    /// <summary>
    /// The width is cut to width only when availableHeight is 0. Otherwise, when availableWidth is
    /// 0 and the height exceeds availableHeight, the height is set to height. The width and height
    /// values may be rewritten per child and carry over to later children.
    /// </summary>
    public void FitToSize(float width, float
        height, float availableWidth, float availableHeight)
    {
        if (bounds.Width > width && availableHeight == 0f)
        {
            bounds = new RectangleF(bounds.X, bounds.Y, width, bounds.Height);
        }
        else if (bounds.Height > availableHeight && availableWidth == 0f)
        {
            bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, height);
        }
        for (int i = 0; i < Children().Count; i++)
        {
            FrameLayout child = Children()[i];
            // num adds up the frame widths of the earlier inline siblings whose parent is a
            // ParagraphBase.
            float num = 0f;
            for (int num2 = i - 1; num2 >= 0; num2--)
            {
                if (Children()[num2] != null && !IsInline(Children()[num2]))
                {
                    continue;
                }
                if (Children()[num2].Parent() is ParagraphBase)
                {
                    num += Children()[num2].Frame().Width;
                }
            }
            if (child == null || !IsInline(child))
            {
                continue;
            }
            DocumentObject documentObject = child.Parent() as DocumentObject;
            // Climbs the owner chain to the nearest TableCell or Table. Reaching a Table first
            // means the child is not treated as being inside a cell.
            while (!(documentObject is TableCell) && documentObject != null && !(documentObject is Table))
            {
                documentObject = documentObject.Owner;
            }
            // For content inside a cell, the size is rebuilt from the available size minus two
            // cell measures. The width also subtracts num: with availableWidth 200, measures
            // summing to 10 and num 30, the width becomes 160.
            if (documentObject is TableCell && !(child.Parent() is TableCell))
            {
                DocumentNode cell = (DocumentNode)(documentObject as TableCell);
                if (availableHeight != 0f)
                {
                    height = availableHeight - (float)(cell.ᜁ().ᜡ().ᜆ() + cell.ᜁ().ᜠ().ᜆ());
                }
                else
                {
                    width = availableWidth - (float)(cell.ᜁ().ᜡ().ᜅ() + cell.ᜁ().ᜠ().ᜅ()) - num;
                }
            }
            // Negative widths are clamped to 0 before recursing, so children never get a negative
            // target.
            if (width < 0f)
            {
                width = 0f;
            }
            child.FitToSize(width, height, availableWidth, availableHeight);
        }
    }

    /// <summary>
    /// Sets the width to the sum of the child frame widths, which can also shrink it. For example,
    /// children 40 and 60 wide give a width of 100.
    /// </summary>
    public void UpdateWidth()
    {
        float num = 0f;
        for (int i = 0; i < Children().Count; i++)
        {
            num += Children()[i].Frame().Width;
        }
        bounds.Width = num;
    }

    /// <summary>
    /// Unlike UpdateWidth, this only grows the width. With a width of 120 and children summing to
    /// 100, the width stays 120.
    /// </summary>
    void ExpandWidth()
    {
        float num = 0f;
        for (int i = 0; i < Children().Count; i++)
        {
            num += Children()[i].Frame().Width;
        }
        if (num > bounds.Width)
        {
            bounds.Width = num;
        }
    }

    /// <summary>
    /// An out-of-range dom, including any value when there are no children, makes this do nothing.
    /// Otherwise the dom child's Frame().Y goes to MaxRight, extent becomes that Y plus
    /// currentMetrics.ᜇ(), and every child receives that extent.
    /// </summary>
    void AlignBaseline()
    {
        if (dom < 0 || dom >= Children().Count)
        {
            return;
        }
        RectangleF rectangleF = Children()[dom].Frame();
        MaxRight(rectangleF.Y);
        extent = Children()[dom].Frame().Y + (float)currentMetrics.ᜇ();
        foreach (FrameLayout current in Children())
        {
            current.Extent(extent);
        }
    }
}
