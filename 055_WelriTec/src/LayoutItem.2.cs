/*
 * Justifies a laid-out line by spreading leftover horizontal width over the space characters of
 * its child items, and places a child vertically within the line. AdjustSpaceWidths trims spaces
 * at the boundary items found by the drawing context and remeasures what it trimmed. It then
 * counts the spaces left in each item and calls DistributeSpacing for a per-space width, before
 * shifting and widening each item from startIndex on. DistributeSpacing writes that width and
 * per-item padding onto the children, while the caller widens the items by the same space counts.
 * TrimTrailingSpaces walks items backwards, adjusting the same counts and extra width, and
 * GetVerticalOffset positions one item against the line metrics according to the paragraph's text
 * alignment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutItem : IDisposable
{
    /// <summary>
    /// extraWidth is the width to spread over spaces; startIndex is read and may be moved, and
    /// items before it are neither shifted nor widened.
    /// </summary>
    public void AdjustSpaceWidths(DrawingContext2 context, double extraWidth, ref int startIndex)
    {
        // Paragraph owners keep the leading whitespace of field results; only the other owners get
        // TrimStart below.
        bool isParagraph = owner is Paragraph;
        // A copy of Children in the same order, so indices into items, spaceCounts and Children
        // refer to the same child.
        List<LayoutItem> items = new List<LayoutItem>(Children);

        // spaceCounts[i] holds the space characters left in item i after trimming, and stays zero
        // for items with no text.
        int[] spaceCounts = new int[items.Count];
        int totalSpaces = 0;
        int trimmedCount = 0;
        int firstIndex = 0;
        int lastIndex = 0;
        if (items.Count > 0)
        {
            // Items at or before firstIndex lose leading spaces and items at or after lastIndex
            // lose trailing ones; with no children both stay 0 and the loops do nothing.
            firstIndex = context.FindBoundaryIndex(items[0], true);
            lastIndex = context.FindBoundaryIndex(items[items.Count - 1], false);
        }

        for (int i = 0; i < spaceCounts.Length; i++)
        {
            LayoutItem item = items[i];
            ContentFrame frame = item.Element as ContentFrame;
            string text = null;
            if (frame != null)
            {
                text = frame.Text;
                TextRange textRange = null;
                if (item.Element is TextRange)
                {
                    textRange = item.Element as TextRange;
                }
                if (textRange != null)
                {
                    // A single item that is both the first and the last boundary is trimmed on
                    // both sides.
                    if (i == firstIndex && i == lastIndex)
                    {
                        text = textRange.Text.Trim(' ');
                    }
                    else if (i <= firstIndex)
                    {
                        text = textRange.Text.TrimStart(' ');
                    }
                    else if (i >= lastIndex)
                    {
                        text = textRange.Text.TrimEnd(' ');
                    }

                    // Acts only when trimming actually changed the text.
                    if (text != textRange.Text && (!item.Parent.IsVisible || !item.Parent.IsLocked))
                    {
                        if (i == lastIndex)
                        {
                            // The last item is trimmed only when it ends at or before its parent's
                            // right edge, compared with a 0.0001 tolerance.
                            if (MathHelper.Compare(item.Parent.Bounds.Right, item.Bounds.Right, 0.0001f) >= 0)
                            {
                                item.Text = textRange.Text.TrimEnd(' ');
                                SizeF size = context.MeasureString(textRange, item.Text);
                                float widthDelta = item.Bounds.Width - size.Width;
                                // Freed width joins extraWidth, or replaces it when the layout
                                // info is skipped; e.g. width 50 measured at 44 gives 6, so
                                // extraWidth 10 becomes 16, or 6 if skipped.
                                extraWidth = item.Element.LayoutInfo.IsSkipped ? widthDelta : widthDelta + extraWidth;
                                item.Bounds = new RectangleF(item.Bounds.Location, size);
                                item.KeepWithNext = true;
                            }
                        }
                        else if (i <= firstIndex)
                        {
                            // A leading-trimmed item moves the distribution start to itself.
                            startIndex = i;
                        }
                        else if (i > lastIndex && !string.IsNullOrEmpty(item.Text))
                        {
                            item.Text = item.Text.TrimEnd(' ');
                        }
                    }
                }
            }
            else
            {
                FieldBox fieldBox = item.Element as FieldBox;
                // Elements that are neither content frames nor fields with text contribute no
                // spaces.
                if (fieldBox == null || fieldBox.Text == null)
                {
                    spaceCounts[i] = 0;
                }
                else
                {
                    fieldBox.GetResultRange();
                    if (i == firstIndex && i == lastIndex)
                    {
                        int length = fieldBox.Text.Length;
                        if (!isParagraph)
                        {
                            fieldBox.Text = fieldBox.Text.TrimStart();
                        }
                        fieldBox.Text = fieldBox.Text.TrimEnd();
                        // trimmedCount is not reset inside the loop, so a remeasure runs whenever
                        // any trim so far removed characters.
                        trimmedCount += length - fieldBox.Text.Length;
                        if (trimmedCount > 0)
                        {
                            SizeF size = fieldBox.Measure(context);
                            // Only the width changes; position and height are kept, and the width
                            // saved goes into extraWidth.
                            extraWidth += item.Bounds.Width - size.Width;
                            item.Bounds = new RectangleF(item.Bounds.X, item.Bounds.Y, size.Width, item.Bounds.Height);
                        }
                    }
                    else if (i <= firstIndex)
                    {
                        if (!isParagraph)
                        {
                            fieldBox.Text = fieldBox.Text.TrimStart();
                        }
                    }
                    else if (i == lastIndex)
                    {
                        int length = fieldBox.Text.Length;
                        fieldBox.Text = fieldBox.Text.TrimEnd();
                        trimmedCount += length - fieldBox.Text.Length;
                        if (trimmedCount > 0)
                        {
                            SizeF size = fieldBox.Measure(context);
                            extraWidth += item.Bounds.Width - size.Width;
                            item.Bounds = new RectangleF(item.Bounds.X, item.Bounds.Y, size.Width, item.Bounds.Height);
                        }
                    }
                    else if (i > lastIndex)
                    {
                        // Fields past the last boundary lose trailing spaces and take their
                        // measured width, keeping their height.
                        fieldBox.Text = fieldBox.Text.TrimEnd(' ');
                        item.Bounds = new RectangleF(item.Bounds.Location, new SizeF(fieldBox.Measure(context).Width, item.Bounds.Height));
                    }
                    // Spaces of a field are counted from ResultText rather than from the trimmed
                    // Text.
                    text = fieldBox.ResultText;
                }
            }

            if (text != null)
            {
                // Splitting on single spaces gives one more part than spaces, so "a b  c" gives 4
                // parts and 3 spaces; adjacent spaces each count.
                string[] words = text.Split(' ');
                int spaces = words.Length - 1;
                spaceCounts[i] = spaces;
                // Index mirrors the space count; TrimTrailingSpaces lowers it by the spaces it
                // removes.
                items[i].Index = spaces;
                totalSpaces += spaces;
            }

            // An item whose frame text equals this marker drops every space counted so far,
            // including its own, and restarts the distribution at that item.
            if (frame != null && frame.Text == ColumnCollection.DecryptString("", 17))
            {
                totalSpaces = 0;
                startIndex = i;
            }
        }

        // Adds all extra width, then clips the right edge to Ascent; e.g. a right edge of 110 with
        // Ascent 100 loses 10 of width.
        bounds.Width += (float)extraWidth;
        if (bounds.Right > Ascent)
        {
            bounds.Width -= bounds.Right - Ascent;
        }

        float spacing = DistributeSpacing(totalSpaces, extraWidth, spaceCounts, startIndex);
        double offset = 0d;
        int remainingSpaces = totalSpaces;
        // offset totals the width added to earlier items, so each later item is first shifted
        // right by it.
        for (int key = startIndex; key < spaceCounts.Length; key++)
        {
            LayoutItem item = items[key];
            ContentFrame frame = item.Element as ContentFrame;
            FieldBox fieldBox = null;
            // Every item from startIndex is shifted, including those skipped just below.
            item.Shift(offset, 0d, true);
            if (frame == null)
            {
                fieldBox = item.Element as FieldBox;
            }
            if (frame == null && fieldBox == null)
            {
                continue;
            }

            RectangleF itemBounds = item.Bounds;
            // E.g. spacing 3 on an item with 2 spaces widens it by 6, and offset grows by 6.
            double widthDelta = spacing * spaceCounts[key];
            // Before a child whose layout info is a LayoutContainer, this item gets no extra
            // width. Its spaces leave the remaining count and the unused width is spread over
            // later items; e.g. 12 over 4 spaces, with this item holding 1, becomes 12 over 3 = 4
            // each.
            if (key != spaceCounts.Length - 1
                && Children[key + 1].Element != null
                && Children[key + 1].Element.LayoutInfo is LayoutContainer)
            {
                widthDelta = 0d;
                remainingSpaces -= spaceCounts[key];
                spacing = DistributeSpacing(remainingSpaces, extraWidth - offset, spaceCounts, key + 1);
            }
            itemBounds.Width += (float)widthDelta;
            item.Bounds = itemBounds;
            offset += widthDelta;
        }
    }

    /// <summary>
    /// Walks from count-1 backwards and stops at the first text not ending with the marker, or
    /// after the first item that keeps text once trimmed.
    /// </summary>
    private void TrimTrailingSpaces(int count, string[] texts, ref int[] spaceCounts, ref int totalSpaces, ref double extraWidth, List<LayoutItem> items, DrawingContext2 context)
    {
        for (int i = count - 1; i >= 0; i--)
        {
            if (texts[i] == null)
            {
                continue;
            }
            if (!texts[i].EndsWith(ColumnCollection.DecryptString("", 9)))
            {
                return;
            }

            int trimmed = texts[i].Length - texts[i].TrimEnd(' ').Length;
            spaceCounts[i] -= trimmed;
            totalSpaces -= trimmed;
            LayoutItem item = items[i];
            item.Index = item.Index - trimmed;

            // An all-space item collapses to zero width and the walk continues. Its old width
            // joins extraWidth only when Ascent is positive and the item ends within it.
            if (trimmed == texts[i].Length)
            {
                if (Ascent > 0f && items[i].Bounds.Right <= Ascent)
                {
                    extraWidth += items[i].Bounds.Width;
                }
                items[i].Bounds = new RectangleF(items[i].Bounds.Location, new SizeF(0f, items[i].Bounds.Height));
                continue;
            }

            if (trimmed <= 0)
            {
                continue;
            }

            if (items[i].Element is ContentFrame)
            {
                TextRange textRange = items[i].Element as TextRange;
                items[i].Text = texts[i].TrimEnd(' ');
                // Measures the range's own text trimmed, not texts[i].
                SizeF size = context.MeasureString(textRange, textRange.Text.TrimEnd(' '));
                float widthDelta = items[i].Bounds.Width - size.Width;
                // Same rule as in AdjustSpaceWidths: the freed width replaces extraWidth when the
                // layout info is skipped.
                extraWidth = items[i].Element.LayoutInfo.IsSkipped ? widthDelta : widthDelta + extraWidth;
                items[i].Bounds = new RectangleF(items[i].Bounds.Location, new SizeF(size.Width, items[i].Bounds.Height));
            }
            else if (items[i].Element is FieldBox)
            {
                FieldBox fieldBox = items[i].Element as FieldBox;
                fieldBox.Text = texts[i].TrimEnd(' ');
                SizeF size = fieldBox.Measure(context);
                float widthDelta = items[i].Bounds.Width - size.Width;
                extraWidth = items[i].Element.LayoutInfo.IsSkipped ? widthDelta : widthDelta + extraWidth;
                items[i].Bounds = new RectangleF(items[i].Bounds.Location, new SizeF(size.Width, items[i].Bounds.Height));
            }
            // Only the first item from the end that still has text is remeasured; the walk ends
            // there.
            items[i].KeepWithNext = true;
            return;
        }
    }

    /// <summary>
    /// Returns a downward offset for the item, which is zero when the item is at least as tall as
    /// the line or for alignments not listed.
    /// </summary>
    private double GetVerticalOffset(Paragraph paragraph, LineMetrics lineMetrics, DrawingContext2 context, LayoutItem item)
    {
        double offset = 0d;
        double height = item.Bounds.Height;
        TextRange textRange = null;
        LineMetrics metrics = default(LineMetrics);
        // Text ranges and fields (through their result range) give full metrics, symbols give only
        // an ascent, and other elements leave the ascent at 0.
        if (item.Element is TextRange || item.Element is FieldBox)
        {
            if (item.Element is TextRange)
            {
                textRange = item.Element as TextRange;
            }
            else
            {
                textRange = (item.Element as FieldBox).GetResultRange() as TextRange;
            }
            metrics = context.GetLineMetrics(textRange);
        }
        else if (item.Element is Symbol)
        {
            metrics.Ascent = context.GetSymbolAscent(item.Element as Symbol);
        }

        switch (paragraph.Format.TextAlignment)
        {
            case TextAlignment.Center:
                // E.g. line height 20, item height 12 with a positive ascent gives (20-12)/2 = 4;
                // with zero ascent the line height is subtracted and the offset is 0.
                offset = lineMetrics.Height > height
                    ? (lineMetrics.Height - (metrics.Ascent > 0d ? height : lineMetrics.Height)) / 2d
                    : 0d;
                break;
            case TextAlignment.Baseline:
            case TextAlignment.Auto:
                // E.g. line ascent 16 and item ascent 10 give 6; an item with zero ascent uses its
                // height instead.
                offset = lineMetrics.Height > height
                    ? lineMetrics.Ascent - (metrics.Ascent == 0d ? height : metrics.Ascent)
                    : 0d;
                break;
            case TextAlignment.Bottom:
                // E.g. 20 - 12 = 8 for an item with ascent, and 0 otherwise.
                offset = lineMetrics.Height > height
                    ? lineMetrics.Height - (metrics.Ascent > 0d ? height : lineMetrics.Height)
                    : 0d;
                break;
        }
        return offset;
    }

    private float DistributeSpacing(int spaceCount, double extraWidth, int[] spaceCounts, int startIndex)
    {
        // Zero spaces give spacing 0 instead of dividing; e.g. 12 over 4 spaces gives 3.
        float spacing = spaceCount != 0 ? Convert.ToSingle(extraWidth) / spaceCount : 0f;
        Padding = Convert.ToSingle(extraWidth);
        for (int i = startIndex; i < Children.Count; i++)
        {
            // Values below 1 are stored negated, so 0.5 becomes -0.5 and -2 becomes 2; values of 1
            // or more are stored as is.
            if (spacing < 1f)
            {
                Children[i].Spacing = Convert.ToSingle(spacing) * -1f;
            }
            else
            {
                Children[i].Spacing = Convert.ToSingle(spacing);
            }
            // E.g. 2 spaces at spacing 3 give padding 6; spaceCounts is indexed by child position,
            // so it must be as long as Children.
            Children[i].Padding = spaceCounts[i] * spacing;
        }
        return spacing;
    }
}
