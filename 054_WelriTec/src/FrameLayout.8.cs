/*
 * Part of FrameLayout, a tree of layout ranges in which each range has a Frame rectangle, a Parent
 * document node and nested Children. MeasureParagraphHeight works out a line's vertical offset
 * from the paragraph's line-spacing rule, its alignment and the metrics of the node the range
 * stands for. The remaining members walk or sum up the children: they spread a value across them,
 * find the deepest last range, reset layout, compare ranges and collect maximum heights and
 * widths. MeasureBounds also updates the shared fields currentMetrics and currentMetricsIndex so
 * that they point at the child with the largest ascent seen.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FrameLayout : IDisposable
{
    /// <summary>Calculate the vertical offset of a line inside its paragraph frame.</summary>
    /// <returns>Vertical offset</returns>
    private double MeasureParagraphHeight(Paragraph paragraph, Spacing lineInfo, LayoutContext context, FrameLayout range)
    {
        // A line with no height gets no offset, and none of the work below runs.
        if (lineInfo.GetHeight() <= 0)
            return 0;

        double offset = 0;
        double paraHeight = range.Frame.Height;
        double containerWidth = range.Container.Frame.Width;
        double lineHeight = lineInfo.HasSymbol() ? lineInfo.GetSymbolHeight() : lineInfo.GetLineHeight();

        LineSpacingRule lineSpacingRule = paragraph.Format.LineSpacingRule;
        // Multiple keeps the measured line height. Exactly replaces it with the absolute
        // LineSpacing, so -14 becomes 14. AtLeast raises it to that value, so a 12 line with
        // AtLeast 14 becomes 14.
        if (lineSpacingRule != LineSpacingRule.Multiple)
        {
            float lineSpacing = Math.Abs(paragraph.Format.LineSpacing);
            switch (lineSpacingRule)
            {
                case LineSpacingRule.Exactly:
                    lineHeight = lineSpacing;
                    break;
                case LineSpacingRule.AtLeast:
                    lineHeight = Math.Max(lineHeight, lineSpacing);
                    break;
            }
        }

        // Under AtLeast, a container width that is negative or within 0.005 of zero gives offset
        // 0.
        if (lineSpacingRule == LineSpacingRule.AtLeast && NumericHelper.Compare(containerWidth, 0d, 0.005) <= 0)
            return 0;

        // The metrics stay at their default value when the parent node is not a text, footnote or
        // symbol node.
        Spacing metrics = default(Spacing);
        DocumentNode entity = range.Parent;
        // A TextSegment is unwrapped to its content, and that content is read as a TextRange.
        if (entity is TextRange || entity is TextSegment)
        {
            TextRange textRange;
            if (entity is TextRange)
                textRange = entity as TextRange;
            else
                textRange = (entity as TextSegment).GetContent() as TextRange;
            metrics = context.GetLayoutInfo(textRange);
        }
        else if (entity is Footnote)
        {
            metrics = context.GetLayoutInfo(entity as Footnote);
        }
        else if (entity is Symbol)
        {
            metrics.SetLineHeight(context.GetSymbolHeight(entity as Symbol));
        }

        TextAlignment textAlignment = paragraph.Format.TextAlignment;
        TextDirection textDirection = paragraph.GetLayoutFormat().TextDirection;
        // Only paragraphs with no owning text body turn Auto alignment into Center for
        // right-to-left or rotated text.
        if (paragraph.GetOwnerTextBody() == null)
        {
            if ((textDirection == TextDirection.RightToLeft || textDirection == TextDirection.TopToBottomRotated)
                && textAlignment == TextAlignment.Auto)
                textAlignment = TextAlignment.Center;
        }

        // When the metrics baseline is zero, the frame height takes its place. Example: with
        // lineHeight 20 and baseline 12, Center gives 4 and Bottom gives 8. Alignments not listed
        // leave the offset at 0.
        switch (textAlignment)
        {
            case TextAlignment.Baseline:
            case TextAlignment.Auto:
                {
                    double scaledHeight = lineHeight * lineInfo.GetFontScale();
                    offset = scaledHeight - (metrics.GetBaseLine() == 0d ? paraHeight + lineInfo.GetOffset() : metrics.GetAscent());
                }
                break;
            case TextAlignment.Center:
                offset = (lineHeight - (metrics.GetBaseLine() == 0d ? paraHeight : metrics.GetBaseLine())) / 2d;
                break;
            case TextAlignment.Bottom:
                offset = lineHeight - (metrics.GetBaseLine() == 0d ? paraHeight : metrics.GetBaseLine());
                break;
        }

        // A symbol's own offset is added. When that offset is not positive and the baseline
        // differs from the height by more than 0.005, half the gap is taken off. Example: height
        // 10 and baseline 8 lower the offset by 1.
        if (metrics.HasSymbol())
        {
            offset += metrics.GetSymbolOffset();

            if (metrics.GetSymbolOffset() <= 0d && NumericHelper.Compare(metrics.GetBaseLine(), metrics.GetHeight(), 0.005) != 0)
            {
                double difference = metrics.GetHeight() - metrics.GetBaseLine();
                offset -= difference * 0.5;
            }
        }

        return offset;
    }

    /// <summary>
    /// Splits value evenly by count (the share is 0 when count is 0) and stores value in
    /// LeftIndent. Each child from startIndex then gets the share as LineSpacing, negated when it
    /// is below 1, and weights[index] times the share as LeftIndent. Example: value 30 and count 3
    /// give a share of 10, and weight 2 gives an indent of 20. weights is indexed by child
    /// position, so it must reach Children.Count - 1.
    /// </summary>
    private float ScaleValues(int count, double value, int[] weights, int startIndex)
    {
        float calculatedWidth = count != 0 ? Convert.ToSingle(value) / count : 0f;
        LeftIndent = Convert.ToSingle(value);

        for (int index = startIndex; index < Children.Count; index++)
        {
            if (calculatedWidth < 1f)
                Children.GetItem(index).LineSpacing = calculatedWidth * -1f;
            else
                Children.GetItem(index).LineSpacing = calculatedWidth;

            Children.GetItem(index).LeftIndent = weights[index] * calculatedWidth;
        }
        return calculatedWidth;
    }

    /// <summary>
    /// Check whether the last nested range ends with a page break or a column break.
    /// </summary>
    /// <returns>true if the last range is such a break.</returns>
    internal bool EndsWithBreak()
    {
        // Expects at least one child.
        FrameLayout currentRange = Children.GetItem(Children.Count - 1);
        DocumentNode entity = currentRange.Parent;
        // Follows the last child at each level down to the deepest last range, keeping that
        // range's node.
        while (currentRange != null && currentRange.Children.Count > 0)
        {
            currentRange = currentRange.Children.GetItem(currentRange.Children.Count - 1);
            entity = currentRange.Parent;
        }

        if (!(entity is Break))
            return false;

        BreakType breakType = (entity as Break).BreakType;
        return breakType == BreakType.PageBreak || breakType == BreakType.ColumnBreak;
    }

    internal void ResetLayout()
    {
        // Drops the child ranges and clears the cached layout info on the node when it is a
        // DocumentBase.
        if (children != null && children.Count > 0)
            children.ClearAll();

        if (currentNode != null && currentNode is DocumentBase)
            (currentNode as DocumentBase).ResetLayoutInfo();
    }

    public override bool Equals(object obj)
    {
        if (!(obj is FrameLayout))
            return false;

        FrameLayout other = obj as FrameLayout;
        // Two ranges are equal when their frames match and they share the same Parent instance.
        // Children are not compared.
        if (Frame != other.Frame)
            return false;

        return ReferenceEquals(Parent, other.Parent);
    }

    internal float GetRowHeight()
    {
        float height = 0f;
        // Returns 0 unless this range is a table row. A cell counts only when it and its first
        // child both belong to table cells, and the row takes the tallest such first child.
        if (Parent is TableRow)
        {
            int count = Children.Count;
            for (int index = 0; index < count; index++)
            {
                FrameLayout cell = Children.GetItem(index);
                if (cell.Parent is TableCell && cell.Children.Count > 0 && cell.Children.GetItem(0).Parent is TableCell)
                    height = Math.Max(height, cell.Children.GetItem(0).Frame.Height);
            }
        }
        return height;
    }

    internal float GetMaxExtent()
    {
        // Starts at 0, so no children or only negative baselines give 0.
        float extent = 0f;
        foreach (FrameLayout child in Children)
            extent = Math.Max(extent, child.Baseline);
        return extent;
    }

    internal float GetMaxWidth()
    {
        float width = 0f;
        foreach (FrameLayout child in Children)
            width = Math.Max(width, child.Frame.Width);
        return width;
    }

    internal bool IsTopWithinClip()
    {
        // Returns false as soon as any child's top is at or above the clip top. No children gives
        // true.
        foreach (FrameLayout child in Children)
        {
            if (child.Frame.Top <= bounds.Top)
                return false;
        }
        return true;
    }

    private void MeasureBounds(LayoutContext context, out double maxHeight, out double maxTextHeight, out double maxOtherHeight)
    {
        // Returns the tallest visible child overall, the tallest text ascent and the tallest
        // rendered non-text child.
        maxHeight = 0d;
        maxTextHeight = 0d;
        maxOtherHeight = 0d;

        for (int index = 0; index < Children.Count; index++)
        {
            FrameLayout child = Children.GetItem(index);
            RectangleF frame = child.Frame;
            // Children with zero or negative height are ignored.
            if (frame.Height <= 0f || child == null)
                continue;

            DocumentNode entity = child.Parent;
            // Hidden nodes are skipped before they add to any maximum.
            if (entity.GetFormat().IsHidden())
                continue;

            maxHeight = Math.Max(maxHeight, child.Frame.Height);

            if (entity is InlineElement || entity is TextSegment)
            {
                InlineElement element = null;
                if (entity is InlineElement)
                {
                    element = entity as InlineElement;
                }
                else
                {
                    TextSegment segment = entity as TextSegment;
                    if (segment != null)
                        element = segment.GetContent();
                }

                if (element == null)
                    continue;

                Spacing elementMetrics = element.GetMetrics(context, true);
                // For text the ascent counts as its height, not the frame height.
                double height = elementMetrics.GetAscent();

                CheckBoxFormField checkBox = entity as CheckBoxFormField;
                // An auto-sized checkbox is measured by the height of its font instead.
                // UseCharacterFont decides which measuring call is used.
                if (checkBox != null && checkBox.SizeType == CheckBoxSizeType.Auto)
                {
                    if (context.UseCharacterFont())
                        height = context.MeasureString("", context.GetFont(checkBox.CharacterFormat), null).Height;
                    else
                        height = context.MeasureText("", checkBox.CharacterFormat.Font, null).Height;
                }

                maxTextHeight = Math.Max(maxTextHeight, height);
                // currentMetrics is not reset here, so a child replaces it only when its ascent is
                // strictly larger. On a tie the earlier one stays.
                if (currentMetrics.GetAscent() < height)
                {
                    currentMetrics = elementMetrics;
                    currentMetricsIndex = index;
                }
            }
            else if (entity is Symbol)
            {
                // Symbols can become the current metrics but do not raise maxTextHeight.
                Spacing symbolMetrics = context.GetLayoutInfo(entity as Symbol);
                if (currentMetrics.GetAscent() < symbolMetrics.GetAscent())
                {
                    currentMetrics = symbolMetrics;
                    currentMetricsIndex = index;
                }
            }
            else if (entity is BookmarkEnd || entity is BookmarkStart || entity is FieldMark)
            {
                // Bookmarks and field marks have already raised maxHeight but affect nothing else.
                continue;
            }
            else
            {
                // Other nodes set maxTextHeight to the running overall maximum, even when they are
                // not rendered.
                maxTextHeight = maxHeight;
                if (!entity.GetFormat().IsRendered())
                    continue;

                ShapeObject shape = entity as ShapeObject;
                if (shape != null && shape.IsHorizontalRule)
                {
                    Spacing shapeMetrics = context.GetLayoutInfo(shape);
                    if (currentMetrics.GetAscent() < shapeMetrics.GetAscent())
                    {
                        currentMetrics = shapeMetrics;
                        currentMetricsIndex = index;
                    }
                }

                // Only rendered non-text nodes reach maxOtherHeight, and horizontal-rule shapes
                // are the only ones that may also replace currentMetrics.
                maxOtherHeight = Math.Max(maxOtherHeight, child.Frame.Height);
            }
        }
    }
}
