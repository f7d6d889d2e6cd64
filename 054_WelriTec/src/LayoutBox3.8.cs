internal partial class LayoutBox3 : System.IDisposable
{
    /// <summary>
    /// Requires at least one child, because the last one is read by index. The loop moves to the
    /// last child at every level, so item ends as the container of the deepest last descendant. The
    /// result is true only when that item is a Break of type PageBreak or ColumnBreak; any other
    /// break type or leaf gives false.
    /// </summary>
    internal bool HasTrailingBreak()
    {
        LayoutBox3 box = this.Children()[this.Children().Count - 1];
        LayoutItem item = box.Container();
        while (box != null && box.Children().Count > 0)
        {
            box = box.Children()[box.Children().Count - 1];
            item = box.Container();
        }
        if (!(item is WelriTec.Break))
        {
            return false;
        }
        WelriTec.Break lineBreak = item as WelriTec.Break;
        return lineBreak.BreakType == WelriTec.Documents.BreakType.PageBreak
            || lineBreak.BreakType == WelriTec.Documents.BreakType.ColumnBreak;
    }

    /// <summary>
    /// Hands the child list to cxl only when it holds boxes. If the Cell is a DocumentBase, that
    /// document's layout info is then reset as well.
    /// </summary>
    internal void ResetLayout()
    {
        if (this.children != null && this.children.Count > 0)
        {
            this.children.cxl();
        }
        if (this.Cell is WelriTec.DocumentBase)
        {
            (this.Cell as WelriTec.DocumentBase).ResetLayoutInfo();
        }
    }

    /// <summary>
    /// Gives 0 unless this box lays out a TableRow. Only a child on a TableCell whose first child
    /// is also on a TableCell counts, and it contributes that first child's height. With such
    /// heights 12 and 20, the result is 20.
    /// </summary>
    internal float MaxCellHeight()
    {
        float result = 0f;
        if (this.Container() is WelriTec.TableRow)
        {
            int count = this.Children().Count;
            for (int index = 0; index < count; index++)
            {
                LayoutBox3 box = this.Children()[index];
                if (box.Container() is WelriTec.TableCell
                    && box.Children().Count > 0
                    && box.Children()[0].Container() is WelriTec.TableCell)
                {
                    result = System.Math.Max(result, box.Children()[0].Bounds().Height);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the largest LeadingWidth among the children, starting from 0, so no children or only
    /// negative values give 0.
    /// </summary>
    internal float MaxContentHeight()
    {
        float result = 0f;
        foreach (LayoutBox3 box in this.Children())
        {
            result = System.Math.Max(result, box.LeadingWidth());
        }
        return result;
    }

    /// <summary>
    /// Largest child width, floored at 0; an empty child list gives 0.
    /// </summary>
    internal float MaxCellWidth()
    {
        float result = 0f;
        foreach (LayoutBox3 box in this.Children())
        {
            result = System.Math.Max(result, box.Bounds().Width);
        }
        return result;
    }

    /// <summary>
    /// True only when every child's top lies strictly below this box's top. A single child at or
    /// above it gives false, and no children gives true.
    /// </summary>
    internal bool AllCellsAtTop()
    {
        foreach (LayoutBox3 box in this.Children())
        {
            if (box.Bounds().Top <= this.bounds.Top)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Makes one pass over the children. height is the tallest counted child, ascent the largest
    /// text extent or running height at object children, and objectHeight the tallest child whose
    /// item passes __ne7f6c011776e8db7cd330b54. Along the way it writes Spacing and CurrentIndex,
    /// so Spacing must already hold a value.
    /// </summary>
    private void ComputeExtents(TextMeasurer2 measurer, out double height, out double ascent, out double objectHeight)
    {
        height = 0.0;
        ascent = 0.0;
        objectHeight = 0.0;
        for (int index = 0; index < this.Children().Count; index++)
        {
            LayoutBox3 box = this.Children()[index];
            // Children with no positive height, and items for which __nef2d127de37b942baad06145
            // holds, affect none of the outputs.
            if (box.Bounds().Height <= 0f)
            {
                continue;
            }
            if (box == null)
            {
                continue;
            }
            LayoutItem item = box.Container();
            if (item.__n6b86b273ff34fce19d6b804e().__nef2d127de37b942baad06145())
            {
                continue;
            }
            height = System.Math.Max(height, (double)box.Bounds().Height);
            if (item is ITextShape || item is TextPiece)
            {
                ITextShape shape = null;
                if (item is ITextShape)
                {
                    shape = item as ITextShape;
                }
                else
                {
                    TextPiece piece = item as TextPiece;
                    if (piece != null)
                    {
                        shape = piece.wvi();
                    }
                }
                if (shape == null)
                {
                    continue;
                }
                Spacing spacing = shape.__n5feceb66ffc86f38d952786c(measurer, true);
                double extent = spacing.GetStartMargin();
                WelriTec.Fields.CheckBoxFormField checkBox = item as WelriTec.Fields.CheckBoxFormField;
                // For an auto-sized check box, the extent is the height of a measured string in
                // its font, taken through nvj when nqy reports true, instead of the spacing's
                // start margin.
                if (checkBox != null && checkBox.SizeType == WelriTec.Documents.CheckBoxSizeType.Auto)
                {
                    System.Drawing.SizeF size;
                    if (measurer.nqy())
                    {
                        size = measurer.nvg(WelriTec.Collections.ColumnCollection.b("", 19), measurer.nvj(checkBox.CharacterFormat), null);
                    }
                    else
                    {
                        size = measurer.nvg(WelriTec.Collections.ColumnCollection.b("", 19), checkBox.CharacterFormat.Font, null);
                    }
                    extent = size.Height;
                }
                ascent = System.Math.Max(ascent, extent);
                // Only a strictly larger extent replaces Spacing, so on ties the earlier child
                // keeps CurrentIndex.
                if (this.Spacing.GetStartMargin() < extent)
                {
                    this.Spacing = spacing;
                    this.CurrentIndex = index;
                }
            }
            else if (item is WelriTec.Fields.Symbol)
            {
                // Symbols may move Spacing and CurrentIndex but leave ascent unchanged.
                Spacing symbolSpacing = measurer.nvo(item as WelriTec.Fields.Symbol);
                if (this.Spacing.GetStartMargin() < symbolSpacing.GetStartMargin())
                {
                    this.Spacing = symbolSpacing;
                    this.CurrentIndex = index;
                }
            }
            else if (!(item is WelriTec.BookmarkEnd)
                && !(item is WelriTec.BookmarkStart)
                && !(item is WelriTec.Fields.FieldMark))
            {
                // Trace: a text child 10 high with start margin 8 gives height 10 and ascent 8; a
                // following object 30 high sets height and ascent to 30. Bookmarks and field marks
                // never reach this branch.
                ascent = height;
                if (item.__n6b86b273ff34fce19d6b804e().__ne7f6c011776e8db7cd330b54())
                {
                    objectHeight = System.Math.Max(objectHeight, (double)box.Bounds().Height);
                }
            }
        }
    }
}
