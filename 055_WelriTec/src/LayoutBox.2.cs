/*
 * These LayoutBox methods refit a box's vertical bounds to its children after layout.
 * ArrangeFooter and ArrangeHeader stretch the box to cover absolutely positioned, non-skipped
 * children, then clamp the bottom against the page setup's footer or header distance.
 * MeasureFrames recomputes the height from the lowest child bottom, also counting skipped
 * paragraph frames whose vertical position is 2. ShouldSkipFloating returns false only for
 * pictures or text-box tables wrapped in front of or behind text.
 */
using System;
using System.Linq;
using WelriTec;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutBox : IDisposable
{
    public void ArrangeFooter(PageSetup pageSetup)
    {
        // Both edges start at the box's current edges, so children can only widen the span and
        // never shrink it.
        float top = bounds.Y;
        float bottom = bounds.Bottom;
        FrameAccumulator accumulator = new FrameAccumulator();
        int count = Children.Count;
        for (int index = 0; index < count; index++)
        {
            LayoutBox child = Children[index];
            if (!child.Element.GetLayoutInfo().IsAbsolutePositioned())
            {
                continue;
            }

            if (child.Element.GetLayoutInfo().IsSkipped())
            {
                continue;
            }

            RectangleF childBounds = child.Bounds;
            // E.g. box Y 100 and child Y 80 give top 80; a child at Y 120 leaves top at 100.
            top = System.Math.Min(childBounds.Y, top);
            RectangleF childBottomBounds = child.Bounds;
            bottom = System.Math.Max(childBottomBounds.Bottom, bottom);
            accumulator.Add(child);
        }

        float limitedBottom;
        SizeF pageSize = pageSetup.PageSize;
        // The bottom may not pass page height minus footer distance: with height 792 and distance
        // 36 the limit is 756, so a child bottom of 780 becomes 756.
        if (bottom <= pageSize.Height - pageSetup.FooterDistance)
        {
            limitedBottom = bottom;
        }
        else
        {
            pageSize = pageSetup.PageSize;
            limitedBottom = pageSize.Height - pageSetup.FooterDistance;
        }
        bottom = limitedBottom;
        // Y moves first, so Bounds.Bottom here is the new Y plus the old height; the height is
        // rewritten only when that differs from the clamped bottom.
        bounds.Y = top;
        if (bounds.Bottom == bottom)
        {
            return;
        }

        bounds.Height = bottom - top;
    }

    public void MeasureFrames()
    {
        // Bottom starts at 0 rather than the box's bottom, so the height follows the lowest
        // counted child. Top starts at the box's Y and only children starting at or below it are
        // compared, so top never leaves bounds.Y.
        float top = bounds.Y;
        float bottom = 0f;
        int count = Children.Count;
        for (int index = 0; index < count; index++)
        {
            LayoutBox child = Children[index];
            Paragraph paragraph;
            // The paragraph comes from the element itself or from the root of an item slice; any
            // other element leaves it null.
            if (child.Element is Paragraph)
            {
                paragraph = child.Element as Paragraph;
            }
            else if (child.Element is ItemSlice && (child.Element as ItemSlice).Root() is Paragraph)
            {
                paragraph = (child.Element as ItemSlice).Root() as Paragraph;
            }
            else
            {
                paragraph = null;
            }

            // A child counts if it is absolutely positioned and not skipped, or if it is skipped
            // but is a paragraph frame with FrameVerticalPos 2; every other child is passed over.
            if (!child.Element.GetLayoutInfo().IsAbsolutePositioned() || child.Element.GetLayoutInfo().IsSkipped())
            {
                if (!child.Element.GetLayoutInfo().IsSkipped())
                {
                    continue;
                }

                if (paragraph == null)
                {
                    continue;
                }

                if (!paragraph.Format.IsFrame)
                {
                    continue;
                }

                if (paragraph.Format.FrameVerticalPos != 2)
                {
                    continue;
                }
            }

            RectangleF childBounds = child.Bounds;
            if (childBounds.Y >= bounds.Y)
            {
                RectangleF topBounds = child.Bounds;
                top = System.Math.Min(topBounds.Y, top);
            }
            RectangleF bottomBounds = child.Bounds;
            bottom = System.Math.Max(bottomBounds.Bottom, bottom);
        }

        // Only the height changes here; Y stays as it was.
        if (bounds.Bottom == bottom)
        {
            return;
        }

        bounds.Height = bottom - top;
    }

    public void ArrangeHeader(PageSetup pageSetup)
    {
        float top = bounds.Y;
        float bottom = bounds.Bottom;
        FrameAccumulator accumulator = new FrameAccumulator();
        int count = Children.Count;
        for (int index = 0; index < count; index++)
        {
            LayoutBox child = Children[index];
            if (child.Element.GetLayoutInfo().IsAbsolutePositioned() && !child.Element.GetLayoutInfo().IsSkipped())
            {
                RectangleF childBounds = child.Bounds;
                top = System.Math.Min(childBounds.Y, top);
                RectangleF childBottomBounds = child.Bounds;
                bottom = System.Math.Max(childBottomBounds.Bottom, bottom);
                continue;
            }

            // Skipped children go to the accumulator instead of widening the span.
            if (child.Element.GetLayoutInfo().IsSkipped())
            {
                accumulator.Add(child);
            }
        }

        float limitedBottom;
        // The header bottom is pushed down to at least HeaderDistance: distance 36 and bottom 20
        // give 36.
        if (bottom <= pageSetup.HeaderDistance)
        {
            limitedBottom = pageSetup.HeaderDistance;
        }
        else
        {
            limitedBottom = bottom;
        }
        bottom = limitedBottom;
        bounds.Y = top;
        if (bounds.Bottom == bottom)
        {
            return;
        }

        float height;
        // The height is floored at zero when top lies below the clamped bottom.
        if (bottom - top > 0f)
        {
            height = bottom - top;
        }
        else
        {
            height = 0f;
        }
        bounds.Height = height;
    }

    private bool ShouldSkipFloating(LayoutBox item)
    {
        if (item.Element is DocPicture)
        {
            TextWrappingStyle pictureWrapping = (item.Element as DocPicture).TextWrappingStyle;
            if (pictureWrapping == TextWrappingStyle.InFrontOfText)
            {
                return false;
            }

            if ((item.Element as DocPicture).TextWrappingStyle == TextWrappingStyle.Behind)
            {
                return false;
            }
        }

        // Any element that is not a picture with front or behind wrapping and not a table reaches
        // this check and yields true.
        if (!(item.Element is Table))
        {
            return true;
        }

        if (!(item.Element as Table).IsTextBox)
        {
            return true;
        }

        // A text-box table yields false only with InFrontOfText or Behind wrapping; any other
        // style yields true.
        if ((item.Element as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
        {
            return false;
        }

        if ((item.Element as Table).TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind)
        {
            return true;
        }

        return false;
    }
}
