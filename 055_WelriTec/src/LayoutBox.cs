/*
 * Moves, rebases and constrains a tree of layout boxes, and derives a few values from their
 * children. MoveBy is the core: it offsets a box, then recurses into its children. Absolutely
 * positioned tables, non-inline pictures and some framed paragraphs follow only partly or not at
 * all. After a move or rebase, ArrangeChildren recomputes Scale and MinHeight from the child at
 * childIndex. LayoutChildren pushes width and height limits down the tree, tightening them inside
 * table cells.
 */
using System.Drawing;
using TF = WelriTec.Fields;
using TPicture = WelriTec.Fields.DocPicture;
using TParagraph = WelriTec.Documents.Paragraph;
using WelriTec;
using WelriTec.Documents;

internal partial class LayoutBox : System.IDisposable
{
    /// <summary>
    /// Returns the smallest top among children that are not excluded and whose paragraph content
    /// has a character position of zero. With no children it returns the box's own top, but if
    /// children exist and none qualify it returns float.MaxValue.
    /// </summary>
    internal float GetMinTop()
    {
        if (Children.Count <= 0)
        {
            return Bounds.Top;
        }
        float num = float.MaxValue;

        foreach (LayoutBox current in Children)
        {
            if (current.Element.GetLayoutInfo().IsExcluded())
            {
                continue;
            }
            // A paragraph element is used directly and a FieldBox is unwrapped to its content; any
            // other element yields null and is ignored.
            TF.ParagraphBase current2 = (current.Element is TF.ParagraphBase) ? (current.Element as TF.ParagraphBase) : (((current.Element as FieldBox) == null) ? null : ((current.Element as FieldBox).GetContent() as TF.ParagraphBase));
            if (current2 != null && current2.CharacterFormat.Position == 0f)
            {
                num = System.Math.Min(num, current.Bounds.Top);
            }
        }
        return num;
    }

    public void SetNextSibling(LayoutBox A_0)
    {
        if (A_0 == null)
        {
            return;
        }
        nextSibling = A_0;
        // The initialized flag is only copied onto the sibling as true, never cleared.
        if (!nextSibling.IsInitialized && IsInitialized)
        {
            nextSibling.IsInitialized = IsInitialized;
        }
    }

    public void SetLayoutSettings(DocumentPage A_0)
    {
        // A null page is ignored and the previous settings are kept.
        if (A_0 != null)
        {
            layoutSettings = A_0;
        }
    }

    /// <summary>
    /// True for pictures and text-box tables whose wrapping is neither Inline nor Behind; every
    /// other element is not floating.
    /// </summary>
    private bool IsFloatingItem(LayoutBox A_0)
    {
        if (A_0.Element is TF.DocPicture)
        {
            TF.DocPicture picture = A_0.Element as TF.DocPicture;
            if (picture.TextWrappingStyle != TextWrappingStyle.Inline && picture.TextWrappingStyle != TextWrappingStyle.Behind)
            {
                return true;
            }
        }
        if (!(A_0.Element is Table))
        {
            return false;
        }
        if (!(A_0.Element as Table).IsTextBox)
        {
            return false;
        }
        if ((A_0.Element as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            return false;
        }
        return !((A_0.Element as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind);
    }

    public void ShiftChildren(double A_0, double A_1, bool A_2)
    {
        for (int i = 0; i < Children.Count; i++)
        {
            LayoutBox child = Children[i];
            if (child.Element.GetLayoutInfo().IsExcluded())
            {
                continue;
            }
            // Each non-excluded child is moved through MoveBy with A_3 false.
            child.Shift(A_0, A_1, A_2);
        }
    }

    public void Shift(double A_0, double A_1, bool A_2)
    {
        // Passing A_3 false means framed paragraphs outside cells stay put unless their
        // FrameVerticalPos is 2.
        MoveBy(A_0, A_1, A_2, A_3: false);
    }

    public void MoveBy(double A_0, double A_1, bool A_2, bool A_3)
    {
        // Only the location changes; the size is kept.
        bounds = new RectangleF(new PointF((float)((double)bounds.X + A_0), (float)((double)bounds.Y + A_1)), bounds.Size);
        LayoutBox child = null;
        int num = 0;
        while (num < Children.Count)
        {
            // For cells of ordinary tables, the cell container's top is set to the new Y. This
            // runs once per child, so it does not run when there are none.
            if (owner is TableCell && !(owner as TableCell).OwnerRow.OwnerTable.IsTextBox)
            {
                (owner.GetLayoutInfo() as PageContainer).SetTop(bounds.Y);
            }
            child = Children[num];
            if (child == null)
            {
                num++;
                continue;
            }
            Table table = child.Element as Table;
            // Absolutely positioned tables move only when anchored to the paragraph and A_2 is
            // set. An inline text box moves on both axes; other tables move vertically only; the
            // rest stay in place.
            if (table != null && ((FrameHolder)table).GetLayoutInfo().UseAbsolutePosition)
            {
                if (table.IsTextBox && (table.TextBox as TF.TextBox).ShapeInfo != null && (table.TextBox as TF.TextBox).ShapeInfo.TextWrappingStyle == TextWrappingStyle.Inline && table.TableFormat.Positioning.VertRelationTo == VerticalRelation.Paragraph && A_2)
                {
                    child.Shift(A_0, A_1, A_2);
                }
                else if (table.TableFormat.Positioning.VertRelationTo == VerticalRelation.Paragraph && A_2)
                {
                    child.Shift(0.0, A_1, A_2);
                }
                num++;
                continue;
            }
            if (child.Element is TableCell)
            {
                // Table cells keep per-line rectangles besides their bounds, and these must be
                // offset too.
                for (int num2 = 0; num2 < child.LineBounds.Count; num2++)
                {
                    RectangleF value = child.LineBounds[num2];
                    value.X = (float)((double)value.X + A_0);
                    value.Y = (float)((double)value.Y + A_1);
                    // RectangleF is a value type, so the edited copy has to be written back into
                    // the list.
                    child.LineBounds[num2] = value;
                }
            }
            TPicture tPicture = child.Element as TPicture;
            if (tPicture != null && tPicture.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                // Non-inline pictures follow only vertically, and only when anchored to paragraph,
                // line or bottom margin with A_2 set.
                if ((tPicture.VerticalOrigin == VerticalOrigin.Paragraph || tPicture.VerticalOrigin == VerticalOrigin.Line || tPicture.VerticalOrigin == VerticalOrigin.BottomMarginArea) && A_2)
                {
                    child.Shift(0.0, A_1, A_2);
                }
            }
            else if (A_3 || !(child.Element is TParagraph) || (child.Element as TParagraph).IsInCell || !(child.Element as TParagraph).Format.IsFrame || (child.Element as TParagraph).Format.FrameVerticalPos == 2)
            {
                child.MoveBy(A_0, A_1, A_2, A_3);
            }
            num++;
        }
        // Moving changes child positions, so Scale and MinHeight are refreshed afterwards.
        ArrangeChildren();
    }

    /// <summary>
    /// Makes positions relative to A_0: a box at (120, 80) with origin (100, 50) becomes (20, 30).
    /// Leaf children are rebased directly, and other children recurse. Empty rectangles are left as
    /// they are.
    /// </summary>
    public void RealignChildren(PointF A_0)
    {
        RectangleF rectangleF = Bounds;
        if (!rectangleF.IsEmpty)
        {
            float offsetX = rectangleF.X - A_0.X;
            float offsetY = rectangleF.Y - A_0.Y;
            Bounds = new RectangleF(offsetX, offsetY, rectangleF.Width, rectangleF.Height);
        }
        for (int i = 0; i < Children.Count; i++)
        {
            if (Children[i].Children.Count <= 0)
            {
                RectangleF rectangleF2 = Children[i].Bounds;
                if (!rectangleF2.IsEmpty)
                {
                    float offsetX2 = rectangleF2.X - A_0.X;
                    float offsetY2 = rectangleF2.Y - A_0.Y;
                    Children[i].Bounds = new RectangleF(offsetX2, offsetY2, rectangleF2.Width, rectangleF2.Height);
                }
                continue;
            }
            Children[i].RealignChildren(A_0);
        }
        ArrangeChildren();
    }

    public void LayoutChildren(float A_0, float A_1, float A_2, float A_3)
    {
        // At most one clamp applies: width to A_0 when A_3 is zero, otherwise height to A_1 when
        // A_2 is zero.
        if (bounds.Width > A_0 && A_3 == 0f)
        {
            bounds = new RectangleF(bounds.X, bounds.Y, A_0, bounds.Height);
        }
        else if (bounds.Height > A_1 && A_2 == 0f)
        {
            bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, A_1);
        }
        for (int i = 0; i < Children.Count; i++)
        {
            LayoutBox child = Children[i];
            float num = 0f;
            // Sums the widths of earlier paragraph siblings that pass ShouldSkipFloating; the sum
            // narrows the width available inside a cell.
            for (int num2 = i - 1; num2 >= 0; num2--)
            {
                if (Children[num2] == null || !ShouldSkipFloating(Children[num2]))
                {
                    continue;
                }
                if (Children[num2].Element is TF.ParagraphBase)
                {
                    num += Children[num2].Bounds.Width;
                }
            }
            // Only children passing ShouldSkipFloating are laid out. Because A_0 and A_1 are
            // reassigned, later children receive the limits computed for earlier ones.
            if (child == null || !ShouldSkipFloating(child))
            {
                continue;
            }
            DocumentObject p = child.Element as DocumentObject;
            // Finds the nearest enclosing cell or table.
            while (p != null && !(p is TableCell) && !(p is Table))
            {
                p = p.Owner;
            }
            // Inside a cell, the limit drops the cell's paddings and borders. With A_2 = 200,
            // horizontal paddings plus borders of 12 and num = 50, the width limit becomes 138.
            if (p is TableCell && !(child.Element is TableCell))
            {
                if (A_3 != 0f)
                {
                    A_1 = A_3 - (float)(((ContentHost)(p as TableCell)).GetLayoutInfo().GetPaddings().GetVertical() + ((ContentHost)(p as TableCell)).GetLayoutInfo().GetBorders().GetVertical());
                }
                else
                {
                    A_0 = A_2 - (float)(((ContentHost)(p as TableCell)).GetLayoutInfo().GetPaddings().GetHorizontal() + ((ContentHost)(p as TableCell)).GetLayoutInfo().GetBorders().GetHorizontal()) - num;
                }
            }
            // A negative width limit is clamped to zero before recursing.
            if (A_0 < 0f)
            {
                A_0 = 0f;
            }
            child.LayoutChildren(A_0, A_1, A_2, A_3);
        }
    }

    public void MeasureWidth()
    {
        // Sets the width to the sum of the child widths, so the box can shrink or grow.
        float num = 0f;
        for (int i = 0; i < Children.Count; i++)
        {
            num += Children[i].Bounds.Width;
        }
        if (num != bounds.Width)
        {
            bounds.Width = num;
        }
    }

    private void RecalculateWidth()
    {
        // Unlike MeasureWidth, only grows the width: children of 30 and 40 inside a box of width
        // 100 leave it at 100.
        float num = 0f;
        for (int i = 0; i < Children.Count; i++)
        {
            num += Children[i].Bounds.Width;
        }
        if (num > bounds.Width)
        {
            bounds.Width = num;
        }
    }

    private void ArrangeChildren()
    {
        // Does nothing when childIndex is out of range.
        if (childIndex >= 0 && childIndex < Children.Count)
        {
            PointF location = Children[childIndex].Bounds.Location;
            Scale = location.Y;
            // With the chosen child at Y = 40 and a cursor spacing of 6, minHeight becomes 46, and
            // it is copied to every child.
            minHeight = Children[childIndex].Bounds.Y + (float)cursor.GetSpacing();
            foreach (LayoutBox item in Children)
            {
                item.MinHeight = minHeight;
            }
        }
    }
}
