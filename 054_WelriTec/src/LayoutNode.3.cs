/*
 * Keeps a tree of layout nodes geometrically consistent: it finds the topmost paragraph among the
 * children, moves a node and its descendants by an offset or back to an origin, narrows sizes to
 * fit table cells, and sets a node's width from its children. Moves recurse down through
 * ShiftPosition or AdjustToOrigin, and both end with LayoutChildren, which recomputes the line top
 * and a common baseline from the child at the stored index. During a move, floating pictures and
 * absolutely positioned tables follow their own rules rather than the general recursion.
 * FitCellContent passes width or height limits down the tree, reduced by cell padding, margins and
 * the widths of earlier in-flow paragraphs.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

internal partial class LayoutNode : IDisposable
{
    /// <summary>
    /// Without children this is the node's own top. Otherwise it is the smallest child Top among
    /// non-skipped paragraphs, or field wrappers whose text range is a paragraph, that have
    /// character Position 0. Example: tops 12, 8 (Position 3) and 15 give 12.
    /// </summary>
    internal float GetMinParagraphTop()
    {
        if (Children().Count <= 0)
        {
            return this.GetBounds().Top;
        }
        // Seeded with float.MaxValue, so a caller gets MaxValue when no child qualifies.
        float num = float.MaxValue;
        foreach (LayoutNode current in Children())
        {
            if (current.GetContent().Identity().IsSkipped())
            {
                continue;
            }
            ParagraphBase paragraphBase = null;
            if (current.GetContent() is ParagraphBase)
            {
                paragraphBase = current.GetContent() as ParagraphBase;
            }
            else if (current.GetContent() is FieldWrapper)
            {
                paragraphBase = 
                    (current.GetContent() as FieldWrapper).GetTextRange() as ParagraphBase;
            }
            // Runs with a nonzero Position offset are left out, so they cannot set the minimum.
            if (paragraphBase != null && 
                paragraphBase.CharacterFormat.Position == 0f)
            {
                num = Math.Min(num, current.GetBounds().Top);
            }
        }
        return num;
    }

    /// <summary>
    /// A null parent is ignored and the previous parent stays. The floating flag is passed up one
    /// level and is only ever set here, never cleared.
    /// </summary>
    public void SetParent(LayoutNode parentNode)
    {
        if (parentNode != null)
        {
            this.parent = parentNode;
            if (!this.parent.ContainsFloating() && this.ContainsFloating())
            {
                this.parent.SetContainsFloating(this.ContainsFloating());
            }
        }
    }

    /// <summary>
    /// A null calculator leaves the current host in place.
    /// </summary>
    public void SetHost(PageLayoutCalculator calculator)
    {
        if (calculator != null)
        {
            this.host = calculator;
        }
    }

    /// <summary>
    /// True only for a picture, or a text-box table, whose wrapping style is neither Inline nor
    /// Behind. All other content gives false.
    /// </summary>
    private bool IsTextWrapped(LayoutNode node)
    {
        if (node.GetContent() is DocPicture &&
            (node.GetContent() as DocPicture).TextWrappingStyle != TextWrappingStyle.Inline &&
            (node.GetContent() as DocPicture).TextWrappingStyle != TextWrappingStyle.Behind)
        {
            return true;
        }
        if (node.GetContent() is Table &&
            (node.GetContent() as Table).IsTextBox &&
            (node.GetContent() as Table).TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            return !((node.GetContent() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind);
        }
        return false;
    }

    /// <summary>
    /// Moves each non-skipped child but not this node's own bounds. Frames are left in place
    /// because ShiftLayout passes includeFrames as false.
    /// </summary>
    public void ShiftChildren(double offsetX, double offsetY, bool moveFloating)
    {
        for (int i = 0; i < this.Children().Count; i++)
        {
            LayoutNode layoutNode = this.Children().GetAt(i);
            if (layoutNode.GetContent().Identity().IsSkipped())
            {
                continue;
            }
            layoutNode.ShiftLayout(offsetX, offsetY, moveFloating);
        }
    }

    public void ShiftLayout(double offsetX, double offsetY, bool moveFloating)
    {
        this.ShiftPosition(offsetX, offsetY, moveFloating, false);
    }

    /// <summary>
    /// Moves this node's bounds, then its content bounds, then sends each child to the rule that
    /// matches its content.
    /// </summary>
    public void ShiftPosition(double offsetX, double offsetY, bool moveFloating, bool includeFrames)
    {
        this.bounds = new RectangleF(new PointF(
            (float)(this.bounds.X + offsetX), 
            (float)(this.bounds.Y + offsetY)), this.bounds.Size);
        RectangleF innerBounds = this.GetContentBounds();
        // An empty content rectangle is left as it is, so an unset area does not get a location.
        if (!innerBounds.IsEmpty)
        {
            this.SetContentBounds(new RectangleF(new PointF(
                (float)(this.GetContentBounds().X + offsetX),
                (float)(this.GetContentBounds().Y + offsetY)), this.GetContentBounds().Size));
        }
        for (int i = 0; i < this.Children().Count; i++)
        {
            // Inside the loop, so a cell's content top is only updated when the cell has children.
            // Text-box cells are skipped.
            if (this.contentNode is TableCell &&
                !(this.contentNode as TableCell).OwnerRow.OwnerTable.IsTextBox)
            {
                (this.contentNode.Identity() as CellBorderState).SetContentTop(this.bounds.Y);
            }
            LayoutNode layoutNode = this.Children().GetAt(i);
            if (layoutNode == null)
            {
                continue;
            }
            // Absolutely positioned tables never go through the general recursion. They move only
            // when moveFloating is set and they are vertically relative to a paragraph: inline
            // text boxes move on both axes, all others move only vertically.
            if (layoutNode.GetContent() is Table &&
                ((TableModel)(layoutNode.GetContent() as Table)).GetLayout().UseAbsolutePosition)
            {
                Table table = layoutNode.GetContent() as Table;
                if (table.IsTextBox &&
                    (table.TextBox as TextBox).ShapeInfo != null &&
                    (table.TextBox as TextBox).ShapeInfo.TextWrappingStyle == TextWrappingStyle.Inline &&
                    ((TableModel)table).GetLayout().TablePosition.VertRelationTo == VerticalRelation.Paragraph &&
                    moveFloating)
                {
                    layoutNode.ShiftLayout(offsetX, offsetY, moveFloating);
                }
                else if ((((TableModel)table).GetLayout().TablePosition.VertRelationTo ==
                    VerticalRelation.Paragraph) && moveFloating)
                {
                    layoutNode.ShiftLayout(0.0, offsetY, moveFloating);
                }
                continue;
            }
            // These rectangles are value types, so each one has to be written back after it is
            // changed, or the move is lost.
            if (layoutNode.GetContent() is TableCell)
            {
                for (int j = 0; j < layoutNode.isv().Count; j++)
                {
                    RectangleF value = layoutNode.isv()[j];
                    value.X = (float)(value.X + offsetX);
                    value.Y = (float)(value.Y + offsetY);
                    layoutNode.isv()[j] = value;
                }
            }
            // Non-inline pictures move only vertically, and only when anchored to a paragraph, a
            // line or the bottom margin area and moveFloating is set. Otherwise they stay where
            // they are.
            if (layoutNode.GetContent() is DocPicture &&
                (layoutNode.GetContent() as DocPicture).TextWrappingStyle != TextWrappingStyle.Inline)
            {
                DocPicture docPicture = layoutNode.GetContent() as DocPicture;
                if ((docPicture.VerticalOrigin == VerticalOrigin.Paragraph ||
                    docPicture.VerticalOrigin == VerticalOrigin.Line ||
                    docPicture.VerticalOrigin == VerticalOrigin.BottomMarginArea) && moveFloating)
                {
                    layoutNode.ShiftLayout(0.0, offsetY, moveFloating);
                }
                continue;
            }
            // Frame paragraphs outside cells keep their place unless includeFrames is set or
            // FrameVerticalPos is 2.
            if (!includeFrames &&
                layoutNode.GetContent() is Paragraph &&
                !(layoutNode.GetContent() as Paragraph).IsInCell &&
                (layoutNode.GetContent() as Paragraph).Format.IsFrame &&
                (layoutNode.GetContent() as Paragraph).Format.FrameVerticalPos != 2)
            {
                continue;
            }
            layoutNode.ShiftPosition(offsetX, offsetY, moveFloating, includeFrames);
        }
        // The baseline is recomputed from the child positions after they have moved.
        this.LayoutChildren();
    }

    /// <summary>
    /// Subtracts origin from every coordinate. Example: origin (10,20) turns bounds at (35,50) into
    /// (25,30), with the size unchanged.
    /// </summary>
    public void AdjustToOrigin(PointF origin)
    {
        RectangleF rectangleF = this.GetBounds();
        if (!rectangleF.IsEmpty)
        {
            this.SetBounds(new RectangleF(
                this.GetBounds().X - origin.X, 
                this.GetBounds().Y - origin.Y, 
                this.GetBounds().Width, 
                this.GetBounds().Height));
            // Content bounds are only moved when this node's own bounds are non-empty.
            RectangleF rectangleF2 = this.GetContentBounds();
            if (!rectangleF2.IsEmpty)
            {
                this.SetContentBounds(new RectangleF(
                    this.GetContentBounds().X - origin.X, 
                    this.GetContentBounds().Y - origin.Y, 
                    this.GetContentBounds().Width,
                    this.GetContentBounds().Height));
            }
        }
        for (int i = 0; i < this.Children().Count; i++)
        {
            // Children that have children recurse. Leaf children only get their outer bounds
            // moved, not their content bounds.
            if (this.Children().GetAt(i).Children().Count > 0)
            {
                this.Children().GetAt(i).AdjustToOrigin(origin);
            }
            else
            {
                RectangleF rectangleF3 = this.Children().GetAt(i).GetBounds();
                if (!rectangleF3.IsEmpty)
                {
                    this.Children().GetAt(i).SetBounds(new RectangleF(
                        this.Children().GetAt(i).GetBounds().X - origin.X, 
                        this.Children().GetAt(i).GetBounds().Y - origin.Y, 
                        this.Children().GetAt(i).GetBounds().Width, 
                        this.Children().GetAt(i).GetBounds().Height));
                }
            }
        }
        this.LayoutChildren();
    }

    /// <summary>
    /// Changes at most one dimension of this node. The width is clamped when cellHeight is 0,
    /// otherwise the height is set to maxHeight when cellWidth is 0. The limits are then adjusted
    /// for each child.
    /// </summary>
    public void FitCellContent(float maxWidth, float maxHeight, float cellWidth, float cellHeight)
    {
        if (this.bounds.Width > maxWidth && cellHeight == 0f)
        {
            this.bounds = new RectangleF(
                this.bounds.X, 
                this.bounds.Y, 
                maxWidth, 
                this.bounds.Height);
        }
        else if (this.bounds.Height > cellHeight && cellWidth == 0f)
        {
            this.bounds = new RectangleF(
                this.bounds.X,
                this.bounds.Y, 
                this.bounds.Width, maxHeight);
        }
        for (int num2 = 0; num2 < this.Children().Count; num2++)
        {
            LayoutNode layoutNode = this.Children().GetAt(num2);
            float num = 0f;
            // Adds up the widths of earlier in-flow ParagraphBase siblings, so each child's width
            // limit leaves room for the text before it on the line.
            for (int num3 = num2 - 1; num3 >= 0; num3--)
            {
                if (this.Children().GetAt(num3) == null || 
                    this.IsInTextFlow(this.Children().GetAt(num3)))
                {
                    if (this.Children().GetAt(num3).GetContent() is ParagraphBase)
                    {
                        num += this.Children().GetAt(num3).GetBounds().Width;
                    }
                }
            }
            if (layoutNode == null || !this.IsInTextFlow(layoutNode))
            {
                continue;
            }
            DocumentObject documentObject = layoutNode.GetContent() as DocumentObject;
            // Walks up the owners to the nearest cell or table. It stops at a table, so a cell
            // outside that table is never used.
            while (!(documentObject is TableCell) && documentObject != null && !(documentObject is Table))
            {
                documentObject = documentObject.Owner;
            }
            if (documentObject is TableCell && !(layoutNode.GetContent() is TableCell))
            {
                if (cellHeight != 0f)
                {
                    // When cellHeight is given, the vertical padding and margins are subtracted
                    // from it. Otherwise the width limit is derived. Example: cellWidth 200,
                    // horizontal padding 10, margins 4 and 50 of preceding width give maxWidth
                    // 136.
                    maxHeight = cellHeight - (float)(((IHasIdentity)(documentObject as TableCell))
                        .Identity().GetPadding().GetVertical() + 
                        ((IHasIdentity)(documentObject as TableCell)).Identity().GetMargins().GetVertical());
                }
                else
                {
                    maxWidth = cellWidth - (float)(((IHasIdentity)(documentObject as TableCell))
                        .Identity().GetPadding().GetHorizontal() + 
                        ((IHasIdentity)(documentObject as TableCell)).Identity().GetMargins().GetHorizontal()) - num;
                }
            }
            // The subtraction can go below zero, so the result is clamped to 0. The reduced
            // maxWidth and maxHeight also carry over to later siblings.
            if (maxWidth < 0f)
            {
                maxWidth = 0f;
            }
            layoutNode.FitCellContent(maxWidth, maxHeight, cellWidth, cellHeight);
        }
    }

    /// <summary>
    /// Sets the width to the sum of the children's widths, which can shrink it as well as grow it.
    /// </summary>
    public void ResizeWidthToChildren()
    {
        float num = 0f;
        for (int i = 0; i < this.Children().Count; i++)
        {
            RectangleF rectangleF = this.Children().GetAt(i).GetBounds();
            num += rectangleF.Width;
        }
        if (num == this.bounds.Width)
        {
            return;
        }
        this.bounds.Width = num;
    }

    /// <summary>
    /// Unlike ResizeWidthToChildren, this only ever widens, and only when the children together are
    /// wider than the node.
    /// </summary>
    private void ClampWidth()
    {
        float num = 0f;
        for (int i = 0; i < this.Children().Count; i++)
        {
            RectangleF rectangleF = this.Children().GetAt(i).GetBounds();
            num += rectangleF.Width;
        }
        if (num <= this.bounds.Width)
        {
            return;
        }
        this.bounds.Width = num;
    }

    private void LayoutChildren()
    {
        // If the stored index does not point at a child, nothing is recomputed and the old
        // baseline stays.
        if ((this.index < 0) || (this.index >= this.Children().Count))
        {
            return;
        }
        this.SetLineTop(this.Children().GetAt(this.index).GetBounds().Y);
        // The baseline is the top of the indexed child plus the flow's ascent. Example: top 100
        // and ascent 12 give 112, which every child then receives.
        this.contentTop = this.Children().GetAt(this.index).GetBounds().Y + (float)this.flow.GetAscent();
        foreach (LayoutNode current in this.Children())
        {
            current.SetBaseline(this.contentTop);
        }
    }
}
