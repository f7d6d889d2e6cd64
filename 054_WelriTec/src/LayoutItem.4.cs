/*
 * Handles the geometry of a layout item and its subtree: finding the topmost qualifying child,
 * linking the item to a parent and a container, translating boxes, making them relative to a
 * point, limiting sizes, and summing child widths. Shift and ShiftChildren both go through MoveBy.
 * MoveBy recurses over children and moves floating pictures and absolutely positioned tables only
 * vertically, or not at all. MoveBy and AlignChildrenTo both end with LayoutChildren, which reads
 * the child at currentIndex and pushes minimumX to every child. ResizeToFit recurses the same way,
 * overwriting its own limits for floating content found inside table cells.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using WelriTec;

internal partial class LayoutItem : IDisposable {

    /// <summary>
    /// 取得top
    /// </summary>
    /// <returns></returns>
    internal float GetMinTop()
    {
        // With no children the item's own box top is returned; otherwise only children owned by a
        // ParagraphBase count, either directly or through a FieldResult's mmo(), and only when
        // their CharacterFormat.Position is zero.
        if (Children().Count <= 0)
            return Box().Top;
        // If every child is skipped, the result stays float.MaxValue rather than falling back to
        // the box top, so callers must handle that value.
        float ret = float.MaxValue;
        foreach (LayoutItem child in Children())
        {
            // The same owner check used in ShiftChildren; children passing it are ignored here
            // too.
            if (child.Owner().__n6b86b273ff34fce19d6b804e().__nef2d127de37b942baad06145())
                continue;
            WelriTec.Fields.ParagraphBase p = null;
            if (child.Owner() is WelriTec.Fields.ParagraphBase)
            {
                p = child.Owner() as WelriTec.Fields.ParagraphBase;
            }
            else if (child.Owner() is FieldResult)
            {
                p = (child.Owner() as FieldResult).mmo() as WelriTec.Fields.ParagraphBase;
            }
            if (p == null)
                continue;
            if (p.CharacterFormat.Position != 0.0f)
                continue;
            ret = Math.Min(ret, child.Box().Top);
        }
        return ret;
    }

    /// <summary>
    /// A null argument leaves the current parent unchanged. The positioned flag is only ever
    /// raised, and only on the direct parent: a parent that is not positioned becomes positioned
    /// when this item is.
    /// </summary>
    public void SetParent(LayoutItem A_0)
    {
        if (A_0 != null)
        {
            this.parent = A_0;
            if (!this.parent.IsPositioned() && IsPositioned())
                this.parent.IsPositioned(IsPositioned());
        }
    }

    /// <summary>
    /// 设置布局
    /// </summary>
    public void SetContainer(DocumentLayout A_0)
    {
        // A null layout is ignored, keeping the previous container.
        if (A_0 != null)
        {
            container = A_0;
        }
    }

    /// <summary>
    /// True for a picture whose wrapping is neither Inline nor Behind, or for a text-box table with
    /// such wrapping. A picture with Inline or Behind wrapping falls through to the table test and
    /// so returns false.
    /// </summary>
    private bool IsWrappedBehindText(LayoutItem A_0)
    {
        if (A_0.Owner() is WelriTec.Fields.DocPicture)
        {
            var picture = (A_0.Owner() as WelriTec.Fields.DocPicture);
            if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
                return true;
        }
        if (!(A_0.Owner() is WelriTec.Table))
            return false;
        var table = (A_0.Owner() as WelriTec.Table);
        if (!table.IsTextBox || table.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
            return false;
        return table.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind;
    }

    /// <summary>
    /// 设置子控件的版面参数
    /// </summary>
    /// <param name="A_0">X坐标系向右移动的增量</param>
    /// <param name="A_1">Y坐标系向下移动的增量</param>
    public void ShiftChildren(double A_0, double A_1, bool A_2)
    {
        // The count is read once, so the loop uses the original number of children even if Shift
        // changes the list.
        int i = 0;
        int c = Children().Count;
        for (; i < c; i++)
        {
            LayoutItem child = Children().ivk(i);
            if (child.Owner().__n6b86b273ff34fce19d6b804e().__nef2d127de37b942baad06145())
                continue;
            child.Shift(A_0, A_1, A_2);
        }
    }

    /// <summary>
    /// Passing false for the last flag means framed paragraphs outside cells stay in place unless
    /// FrameVerticalPos is 2.
    /// </summary>
    public void Shift(double A_0, double A_1, bool A_2)
    {
        MoveBy(A_0, A_1, A_2, false);
    }

    public void MoveBy(double A_0, double A_1, bool A_2, bool A_3)
    {
        this.bounds = new RectangleF(new PointF((float)(this.bounds.X + A_0), (float)(this.bounds.Y + A_1)), this.bounds.Size);
        // RectangleF.IsEmpty is true when width or height is not positive, so a clip box with no
        // area is not moved.
        RectangleF lres = this.ClipBox();
        if (!lres.IsEmpty)
        {
            RectangleF DP0 = this.ClipBox();
            var left = (float)(DP0.X + A_0);
            var top = (float)(this.ClipBox().Y + A_1);
            var size = this.ClipBox().Size;
            this.ClipBox(new RectangleF(new PointF(left, top), size));
        }
        for (int x = 0; x < this.Children().Count; x++)
        {
            // This runs once per child with the already moved bounds.Y, and not at all when the
            // item has no children.
            if (this.currentElement is WelriTec.TableCell && !(this.currentElement as WelriTec.TableCell).OwnerRow.OwnerTable.IsTextBox)
            {
                (this.currentElement.__n6b86b273ff34fce19d6b804e() as CellLayout).pfs(this.bounds.Y);
            }
            LayoutItem child = this.Children().ivk(x);
            if (child == null)
                continue;
            // Absolutely positioned tables are never moved through MoveBy. They move only when A_2
            // is set and they are anchored vertically to a paragraph: an inline text box with
            // shape info moves by both deltas, any other such table moves only vertically, and the
            // rest stay.
            if (child.Owner() is WelriTec.Table && ((PositionedObject)(child.Owner() as WelriTec.Table)).__n4e07408562bedb8b60ce05c1().UseAbsolutePosition)
            {
                WelriTec.Table table = (child.Owner() as WelriTec.Table);
                if (table.IsTextBox
                    && (table.TextBox as WelriTec.Fields.TextBox).ShapeInfo != null
                    && (table.TextBox as WelriTec.Fields.TextBox).ShapeInfo.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline
                    && ((PositionedObject)table).__n4e07408562bedb8b60ce05c1().TablePosition.VertRelationTo == WelriTec.VerticalRelation.Paragraph
                    && A_2)
                {
                    child.Shift(A_0, A_1, A_2);
                }
                else if (((PositionedObject)table).__n4e07408562bedb8b60ce05c1().TablePosition.VertRelationTo == WelriTec.VerticalRelation.Paragraph
                    && A_2)
                {
                    child.Shift(0, A_1, A_2);
                }
                continue;
            }
            // RectangleF is a struct, so each shifted segment must be written back into the list.
            // The cell then still reaches MoveBy below.
            if (child.Owner() is WelriTec.TableCell)
            {
                for (int j = 0; j < child.Segments().Count; j++)
                {
                    RectangleF rect = child.Segments()[j];
                    rect.X = (float)(rect.X + A_0);
                    rect.Y = (float)(rect.Y + A_1);
                    child.Segments()[j] = rect;
                }
            }
            // Floating pictures anchored to Paragraph, Line or BottomMarginArea move only
            // vertically when A_2 is set; for example, a shift of (10, 5) moves them by (0, 5).
            // Other floating pictures do not move at all.
            if (child.Owner() is WelriTec.Fields.DocPicture && (child.Owner() as WelriTec.Fields.DocPicture).TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
            {
                var pic = (child.Owner() as WelriTec.Fields.DocPicture);
                if ((pic.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Paragraph
                    || pic.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Line
                    || pic.VerticalOrigin == WelriTec.Documents.VerticalOrigin.BottomMarginArea)
                    && A_2)
                {
                    child.Shift(0, A_1, A_2);
                }
                continue;
            }
            if (!A_3
                && child.Owner() is WelriTec.Documents.Paragraph
                && !(child.Owner() as WelriTec.Documents.Paragraph).IsInCell
                && (child.Owner() as WelriTec.Documents.Paragraph).Format.IsFrame
                && (child.Owner() as WelriTec.Documents.Paragraph).Format.FrameVerticalPos != 2)
                continue;
            child.MoveBy(A_0, A_1, A_2, A_3);
        }
        // After every move, the minimum Y and X values are refreshed from the current child's new
        // box.
        this.LayoutChildren();
    }

    /// <summary>
    /// Subtracts A_0 from this box and from a non-empty clip box, so coordinates become relative to
    /// A_0; for example, a box at (120, 80) with A_0 at (100, 50) ends at (20, 30). An empty own
    /// box leaves the clip box unchanged as well.
    /// </summary>
    public void AlignChildrenTo(PointF A_0)
    {
        RectangleF rec11 = this.Box();
        if (!rec11.IsEmpty)
        {
            float left3 = rec11.X - A_0.X;
            RectangleF rec12 = this.Box();
            float top3 = rec12.Y - A_0.Y;
            RectangleF rec13 = this.Box();
            float width3 = rec13.Width;
            RectangleF rec14 = this.Box();
            float height3 = rec14.Height;
            this.Box(new RectangleF(left3, top3, width3, height3));

            RectangleF rec1 = this.ClipBox();
            if (!rec1.IsEmpty)
            {
                RectangleF rec2 = this.ClipBox();
                float left = rec2.X - A_0.X;
                RectangleF rec3 = this.ClipBox();
                float top = rec3.Y - A_0.Y;
                RectangleF rec4 = this.ClipBox();
                float width = rec4.Width;
                RectangleF rec5 = this.ClipBox();
                float height = rec5.Height;
                this.ClipBox(new RectangleF(left, top, width, height));
            }
        }

        for (int i = 0; i < this.Children().Count; i++)
        {
            // A child that has its own children recurses and re-bases its own box there. Only leaf
            // children with a non-empty box are re-based directly in this loop.
            if (this.Children().ivk(i).Children().Count > 0)
            {
                this.Children().ivk(i).AlignChildrenTo(A_0);
                continue;
            }
            RectangleF rec9 = this.Children().ivk(i).Box();
            if (rec9.IsEmpty)
                continue;
            LayoutItem child = this.Children().ivk(i);
            RectangleF rec5 = this.Children().ivk(i).Box();
            float left2 = rec5.X - A_0.X;
            RectangleF rec6 = this.Children().ivk(i).Box();
            float top2 = rec6.Y - A_0.Y;
            RectangleF rec7 = this.Children().ivk(i).Box();
            float width2 = rec7.Width;
            RectangleF rec8 = this.Children().ivk(i).Box();
            float height2 = rec8.Height;
            child.Box(new RectangleF(left2, top2, width2, height2));
        }
        this.LayoutChildren();
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="A_0">W_0</param>
    /// <param name="A_1">H_0</param>
    /// <param name="A_2">W_1</param>
    /// <param name="A_3">H_1</param>
    public void ResizeToFit(float A_0, float A_1, float A_2, float A_3)
    {
        // At most one dimension is clamped per call. Width is clamped to A_0 only when A_3 is
        // zero. Otherwise, height is set to A_1 only when it exceeds A_3 and A_2 is zero.
        if (this.bounds.Width > A_0 && A_3 == 0)
        {
            this.bounds = new RectangleF(this.bounds.X, this.bounds.Y, A_0, this.bounds.Height);
        }
        else if (this.bounds.Height > A_3 && A_2 == 0)
        {
            this.bounds = new RectangleF(this.bounds.X, this.bounds.Y, this.bounds.Width, A_1);
        }
        for (int i = 0; i < Children().Count; i++)
        {
            LayoutItem child = Children().ivk(i);
            float consumeWidth = 0;
            // The width of earlier floating ParagraphBase siblings is summed into consumeWidth. A
            // null sibling is skipped.
            for (int k = i - 1; k >= 0; k--)
            {
                if (Children().ivk(k) == null || !IsFloatingContent(Children().ivk(k)))
                    continue;
                if (!(Children().ivk(k).Owner() is WelriTec.Fields.ParagraphBase))
                    continue;
                consumeWidth += Children().ivk(k).Box().Width;
            }
            // Only floating children are resized; other children keep their size.
            if (child == null || !IsFloatingContent(child))
                continue;
            // Walks up the owner chain to the nearest TableCell or Table, or to null.
            DocumentObject p = child.Owner() as DocumentObject;
            while (p != null && !(p is TableCell) && !(p is Table))
            {
                p = p.Owner;
            }
            // Inside a cell, the limits are rebuilt from the cell's values. When A_3 is non-zero,
            // A_1 becomes A_3 minus the two iqj() terms. Otherwise A_0 becomes A_2 minus the two
            // iqg() terms and consumeWidth; for example, 200 − (5 + 5) − 30 gives 160. These
            // assignments overwrite the parameters, so later children in the loop start from the
            // changed values.
            if (p is TableCell && !(child.Owner() is TableCell))
            {
                DocumentElement2 cell = (DocumentElement2)(p as TableCell);
                if (A_3 != 0)
                {
                    A_1 = A_3 - (float)(
                        cell.__n6b86b273ff34fce19d6b804e().__nc6f3ac57944a531490cd3990().iqj()
                        + cell.__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().iqj()
                        );
                }
                else
                {
                    A_0 = A_2 - (float)(
                        cell.__n6b86b273ff34fce19d6b804e().__nc6f3ac57944a531490cd3990().iqg()
                        + cell.__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().iqg()
                        ) - consumeWidth;
                }
            }
            // A negative width is raised to zero before recursing; A_1 gets no such floor.
            if (A_0 < 0) A_0 = 0;
            child.ResizeToFit(A_0, A_1, A_2, A_3);
        }
    }

    /// <summary>
    /// Width becomes the plain sum of the children's widths, so it can shrink, and it is zero with
    /// no children. Height is not changed.
    /// </summary>
    public void ComputeTotalWidth()
    {
        float width = 0;
        int i = 0;
        int r = this.Children().Count;
        for (i = 0; i < r; i++)
        {
            width += this.Children().ivk(i).Box().Width;
        }
        this.bounds.Width = width;
    }

    /// <summary>
    /// Same sum as ComputeTotalWidth, but the width only ever grows.
    /// </summary>
    void ClampWidthToChildren()
    {
        float width = 0;
        int i = 0;
        int r = this.Children().Count;
        for (i = 0; i < r; i++)
        {
            width += this.Children().ivk(i).Box().Width;
        }
        if (width > bounds.Width)
            this.bounds.Width = width;
    }

    void LayoutChildren()
    {
        // Nothing is refreshed when currentIndex lies outside the children list, for example when
        // it is -1.
        if (this.currentIndex < 0)
            return;

        if (this.currentIndex >= this.Children().Count)
            return;

        RectangleF DP0 = this.Children().ivk(this.currentIndex).Box();
        this.MinimumY(DP0.Y);

        RectangleF DP1 = this.Children().ivk(this.currentIndex).Box();
        // minimumX is built from the child's Y plus the anchor's ascent (erp), and is then pushed
        // to every child.
        this.minimumX = DP1.Y + (float)(this.anchor).erp();

        foreach (LayoutItem it in this.Children())
        {
            it.MinimumX(this.minimumX);
        }
    }
}
