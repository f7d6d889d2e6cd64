/*
 * Helpers on a partial layout-tree node that inspect its children, place items vertically within a
 * line, spread a line's width across its children, reset layout, and gather the tallest heights on
 * a line. Most methods walk Children() and read each child's Bounds() and Owner(), the document
 * object that child lays out. ComputeLineOffset and MeasureContent take a LayoutContext for font
 * and symbol metrics. MeasureContent also writes the cursor and currentIndex fields, which it
 * shares with the rest of this partial class.
 */
using System;
using System.Drawing;
using System.Linq;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;

internal partial class LayoutElement : IDisposable
{
    internal bool EndsWithBreak()
    {
        // Descends along the last child at each level down to the deepest trailing leaf. The
        // result is true only when that leaf's owner is a page or column Break.
        LayoutElement lastPara = Children().GetItem(Children().Count - 1);
        IRenderSurface child = lastPara.Owner();
        while (lastPara != null && lastPara.Children().Count > 0)
        {
            lastPara = lastPara.Children().GetItem(lastPara.Children().Count - 1);
            child = lastPara.Owner();
        }

        if (child is Break && (((Break)child).BreakType == BreakType.PageBreak || ((Break)child).BreakType == BreakType.ColumnBreak))
            return true;

        return false;
    }

    /// <summary>
    /// Calculate the Indicator position in the current line .
    /// </summary>
    /// <param name="paragraph">Paragraph lay out info.</param>
    /// <param name="lineMetrics">Line Space lay out info.</param>
    /// <param name="context">Current Line layout info.</param>
    /// <param name="element">Current line layout area.</param>
    /// <returns></returns>
    private double ComputeLineOffset(Paragraph paragraph, FontMetrics lineMetrics, LayoutContext context, LayoutElement element)
    {
        float fheight = 0;
        // A line with no full height has nothing to place the item within, so the offset is zero.
        if (lineMetrics.FullHeight() <= 0)
            return 0;
        double x = 0;
        RectangleF rect = element.Bounds();
        float itemHeight = rect.Height;
        RectangleF rect2 = element.Parent().Bounds();
        double lineWidth = rect2.Width;
        // The measured height, adjusted or base, is the starting point. AtLeast raises it to the
        // paragraph spacing, Exactly replaces it with that spacing, and Multiple keeps it
        // unchanged.
        double lineHeight = lineMetrics.IsAdjusted() ? lineMetrics.AdjustedHeight() : lineMetrics.BaseHeight();
        LineSpacingRule rule = paragraph.Format.LineSpacingRule;
        if (rule != LineSpacingRule.Multiple)
            fheight = System.Math.Abs(paragraph.Format.LineSpacing);
        switch (rule)
        {
            case LineSpacingRule.AtLeast:
                lineHeight = Math.Max(lineHeight, fheight);
                break;
            case LineSpacingRule.Exactly:
                lineHeight = fheight;
                break;
        }
        // For AtLeast, a parent line width of zero or below (within 0.005) gives no offset.
        if (rule == LineSpacingRule.AtLeast && FloatComparer.Compare(lineWidth, 0, 0.005) <= 0)
            return 0;

        TextRange textRange = null;
        FontMetrics textSize = default(FontMetrics);
        // Text ranges, and field layouts through their result text range, are measured as text.
        // Footnotes use their own measure, and symbols set only a base height. Any other owner
        // keeps default metrics.
        if (element.Owner() is TextRange || element.Owner() is FieldLayout)
        {
            textRange = (element.Owner() is TextRange) ? (TextRange)element.Owner() : (element.Owner() as FieldLayout).GetResult() as TextRange;
            textSize = context.MeasureTextRange(textRange);
        }
        else if (element.Owner() is Footnote)
        {
            textSize = context.MeasureFootnote(element.Owner() as Footnote);
        }
        else if (element.Owner() is Symbol)
        {
            textSize.BaseHeight((double)context.GetSymbolHeight(element.Owner() as Symbol));
        }

        TextAlignment textAlignment = paragraph.Format.TextAlignment;
        TextDirection textDirection = paragraph.GetLayoutFormat().TextDirection;
        // Outside a frame, right-to-left or rotated top-to-bottom text treats Auto alignment as
        // Center.
        if (paragraph.GetOwnerFrame() == null && (textDirection == TextDirection.RightToLeft || textDirection == TextDirection.TopToBottomRotated))
        {
            if (textAlignment == TextAlignment.Auto)
            {
                textAlignment = TextAlignment.Center;
            }
        }

        // When TextHeight is zero, the item's bounds height is used instead. Example for Center:
        // line height 20 and item height 12 give (20-12)/2 = 4. Baseline and Auto subtract the
        // item height plus the line descent, or the measured Height, from the scaled line height.
        // Any other alignment leaves the offset at 0.
        switch (textAlignment)
        {
            case TextAlignment.Center:
                x = (lineHeight - (textSize.TextHeight() == 0 ? itemHeight : textSize.TextHeight())) / 2;
                break;
            case TextAlignment.Baseline:
            case TextAlignment.Auto:
                x = (lineHeight * lineMetrics.LineSpacingFactor() - (textSize.TextHeight() == 0 ? itemHeight
                    + lineMetrics.Descent() : textSize.Height()));
                break;
            case TextAlignment.Bottom:
                x = lineHeight - (textSize.TextHeight() == 0 ? itemHeight : textSize.TextHeight());
                break;
        }

        // Adjusted metrics shift the result by their vertical offset. If that offset is not
        // positive and the text height differs from the full height, half the gap is removed.
        // Example: full height 14 and text height 12 subtract 1.
        if (textSize.IsAdjusted())
        {
            x += textSize.VerticalOffset();
            if (textSize.VerticalOffset() <= 0)
                if (FloatComparer.Compare(textSize.TextHeight(), textSize.FullHeight(), 0.005) != 0)
                {
                    double offset = textSize.FullHeight() - textSize.TextHeight();
                    x -= offset * 0.5;

                }

        }

        return x;
    }

    /// <summary>
    /// Calculate the space in between the char in a text line.
    /// </summary>
    /// <param name="textLength">Text length.</param>
    /// <param name="lineWidth">Current Line remain width.</param>
    /// <param name="widthList">Each char width list.</param>
    /// <param name="startIndex">Current restricted list index.</param>
    /// <returns></returns>
    private float ScaleChildren(int textLength, double lineWidth, int[] widthList, int startIndex)
    {
        float width = 0;
        if (textLength == 0)
        {//Text count = 0
            width = 0;
        }
        else
        {
            // Per-character width is the line width divided by the text length, or 0 for empty
            // text. Example: line width 100 and 4 characters give 25.
            width = Convert.ToSingle(lineWidth)/ textLength;

        }

        Width = Convert.ToSingle(lineWidth);
        // Only children from startIndex onward are resized, but widthList is indexed by the
        // absolute child index, so it needs an entry for every child up to Count. A per-character
        // width below 1 is stored as a negative indent. For example, 0.5 gives an indent of -0.5,
        // while 25 gives an indent of 25, and a width entry of 2 at 25 gives a child width of 50.
        for (int i = startIndex; i < Children().Count; i++)
        {
            if (width < 1f)
                Children().GetItem(i).Indent = Convert.ToSingle(width) * -1f;
            else
                Children().GetItem(i).Indent = Convert.ToSingle(width);
            Children().GetItem(i).Width = widthList[i] * width;
        }
        return width;
    }

    internal void ResetLayout()
    {
        // Clears the child elements first, then asks the owner to drop its own layout info when it
        // is a DocumentObject.
        if (children != null && children.Count > 0)
            children.ClearElements();
        if (owner != null && owner is WelriTec.DocumentObject)
            (owner as WelriTec.DocumentObject).ResetLayoutInfo();
    }

    public override bool Equals(Object obj)
    {
        LayoutElement  a = obj as LayoutElement;
        // Two elements are equal when their bounds match and Owner() returns the same object.
        return a == null
            ? false
            : Bounds() == a.Bounds()
                ? Owner() == a.Owner()
                : false;
    }


    /// <summary>
    ///  Gets the max row height for a line.
    /// </summary>
    /// <returns></returns>
    internal float MaxFirstCellHeight()
    {
            float height = 0;
            // Only table rows are considered; any other owner gives 0. For each cell child, the
            // height of its first child is counted only when that child is also owned by a
            // TableCell.
            if (!(Owner() is TableRow))
                return height;
            for (int i = 0, count = Children().Count; i < count; i++)
            {
                LayoutElement item = Children().GetItem(i);
                if (item.Owner() is TableCell)
                {
                    if (item.Children().Count > 0 && item.Children().GetItem(0).Owner() is TableCell)
                        height = Math.Max(height, item.Children().GetItem(0).Bounds().Height);
                }
            }

            return height;       
    }
    internal float MaxChildExtent()
    {
        // Largest child Baseline, never below 0, and 0 when there are no children.
        float x = 0;
        foreach (LayoutElement item in Children())
           x = Math.Max(x, item.Baseline);

        return x;
    }

    /// <summary>
    /// Gets the max width.
    /// </summary>
    /// <returns></returns>
    internal float MaxChildWidth()
    {
        float x = 0;
        foreach (LayoutElement item in Children())
            x = Math.Max(x, item.Bounds().Width);

        return x;
    }

    internal bool AllChildrenAtOrAboveTop()
    {
        // Returns false as soon as any child's top is at or above this element's top (top less
        // than or equal). It returns true when every child starts strictly lower, and also when
        // there are no children.
        foreach (LayoutElement item in Children())
        {
            RectangleF rectangle = item.Bounds();
            if (rectangle.Top <= bounds.Top)
            {
                return false;
            }
        }

        return true;
    }

    private void MeasureContent(LayoutContext context, out double maxHeight, out double maxTextHeight, out double maxObjectHeight)
    {
        maxHeight = 0;
        maxTextHeight = 0;
        maxObjectHeight = 0;
        for (int i = 0; i < Children().Count; i++)
        {
            LayoutElement item = Children().GetItem(i);
            RectangleF itemRect = item.Bounds();
            // Children with no height, or whose owner's parent is hidden, add nothing to any
            // maximum.
            if (itemRect.Height <= 0)
                continue;
            if (item == null || item.Owner().Parent().IsHidden())
                continue;

            RectangleF rect = item.Bounds();
            // maxHeight counts every remaining child's bounds height, including symbols and
            // objects.
            maxHeight = Math.Max(maxHeight, rect.Height);

            InlineElement element = null;
            if (item.Owner() is InlineElement)
            {
                element = item.Owner() as InlineElement;
            }
            else if (item.Owner() is FieldLayout)
            {
                FieldLayout field = item.Owner() as FieldLayout;
                if (field != null)
                    element = field.GetResult();
            }
            else if (item.Owner() is Symbol)
            {
                // A symbol only competes for the tallest metrics kept in cursor and currentIndex.
                // It never adds to maxTextHeight.
                FontMetrics symbolMetrics = context.MeasureSymbol(item.Owner() as Symbol);
                double symbolHeight = symbolMetrics.Height();
                if (cursor.Height() < symbolHeight)
                {
                    cursor = symbolMetrics;
                    currentIndex = i;
                }
                continue;
            }
            else
            {
                // Bookmark starts and ends and field marks are skipped. Any other non-inline owner
                // first sets maxTextHeight to the bounds maximum seen so far. It is then skipped
                // if its parent is not measurable.
                if (item.Owner() is BookmarkEnd || item.Owner() is BookmarkStart || item.Owner() is FieldMark)
                    continue;
                maxTextHeight = maxHeight;
                if (!item.Owner().Parent().IsMeasurable())
                    continue;
                // A horizontal-rule shape competes for the tallest metrics the same way a symbol
                // does. Every measurable object then adds its bounds height to maxObjectHeight.
                if (item.Owner() is ShapeObject && (item.Owner() as ShapeObject).IsHorizontalRule)
                {
                    FontMetrics ruleMetrics = context.MeasureHorizontalRule(item.Owner() as ShapeObject);
                    double ruleHeight = ruleMetrics.Height();
                    if (cursor.Height() < ruleHeight)
                    {
                        cursor = ruleMetrics;
                        currentIndex = i;
                    }
                }
                RectangleF objectRect = item.Bounds();
                maxObjectHeight = Math.Max(maxObjectHeight, objectRect.Height);
                continue;
            }

            if (element == null)
                continue;

            FontMetrics metrics = element.Measure(context, true);
            double fontHeight = metrics.Height();
            // An auto-sized checkbox takes its height from a measured string in its character
            // format. It uses the context font when UseFormatFont() is set and the format's own
            // font otherwise, in place of the element's measured height.
            if (item.Owner() is CheckBoxFormField && (item.Owner() as CheckBoxFormField).SizeType == CheckBoxSizeType.Auto)
            {
                CheckBoxFormField checkBox = item.Owner() as CheckBoxFormField;
                SizeF size = context.UseFormatFont()
                    ? context.MeasureString(BookmarkStart.b("㈑", 0xB), context.GetFont(checkBox.CharacterFormat), (StringFormat)null)
                    : context.MeasureStringDirect(BookmarkStart.b("㈑", 0xB), checkBox.CharacterFormat.Font, (StringFormat)null);
                fontHeight = size.Height;
            }

            maxTextHeight = Math.Max(maxTextHeight, fontHeight);
            // cursor and currentIndex are not reset here. They keep any earlier value unless a
            // child on this line is taller, so the caller decides their starting state.
            if (cursor.Height() < fontHeight)
            {
                cursor = metrics;
                currentIndex = i;
            }
        }
    }
}
