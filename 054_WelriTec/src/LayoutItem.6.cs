/*
 * Justifies a line by spreading its leftover width over the spaces in its child items. The public
 * ArrangeLines walks every child and trims spaces at the line's ends from text runs and field
 * results. It shrinks each trimmed box to its measured width, adds the freed width to extraSpace
 * and counts the spaces in each child. It then widens the line's bounds and asks DistributeSpace
 * for a width per space. Every child from startIndex on is shifted and widened, and the share is
 * worked out again after any child that is followed by a tab layout. The private overload walks
 * backwards and strips trailing spaces, updating the caller's counts through ref parameters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutItem
    : IDisposable
{
    #region justify 公共函数

    /// <summary>
    /// 实现文字的分散对齐
    /// </summary>
    public void ArrangeLines(FontResolver resolver, double extraSpace, ref int startIndex)
    {
        // When the element is a paragraph, field results keep their leading whitespace, and
        // leading spaces are dropped only from the text that is counted.
        bool flag = currentElement is Paragraph;
        List<LayoutItem> lins = new List<LayoutItem>(Children());
        // spaceNum holds the space count of each child, and sp holds their total, which is the
        // divisor for extraSpace.
        int[] spaceNum = new int[lins.Count];
        int sp = 0;
        int delsp = 0;//删除行首行尾多余空格的个数
        int firstIndex = 0;
        int lastIndex = 0;
        if (lins.Count > 0)
        {
            // The resolver looks up the first and last indexes among the children; with no
            // children both stay 0 and the loop never runs.
            firstIndex = resolver.FindItemIndex(Children(), lins[0], true);
            lastIndex = resolver.FindItemIndex(Children(), lins[lins.Count - 1], false);
        }
        for (int i = 0; i < spaceNum.Length; i++)
        {
            LayoutItem line = lins[i];
            DocumentNode2 field = line.Owner() as DocumentNode2;
            string text = null;
            if (field != null)
            {
                text = field.Text;
                TextRange range = null;
                if (line.Owner() is TextRange)
                {
                    range = line.Owner() as TextRange;
                }
                if (range != null)
                {
                    // Each text run is trimmed on the side that faces a line edge: both sides when
                    // one item is both first and last, leading spaces up to the first index, and
                    // trailing spaces from the last index on.
                    if (i == firstIndex && i == lastIndex)
                        text = range.Text.Trim(' ');
                    else if (i <= firstIndex)
                        text = range.Text.TrimStart(' ');
                    else if (i >= lastIndex)
                        text = range.Text.TrimEnd(' ');

                    // Only runs whose text actually changed when trimmed are adjusted here.
                    if (text != range.Text && (!line.Parent().IsCollapsed() || !line.Parent().IsRepeated()))
                    {
                        if (i == lastIndex)
                        {
                            RectangleF parentBox = line.Parent().Box();
                            // The last run is narrowed only when its right edge is not past the
                            // parent's right edge. The freed width is added to extraSpace, or
                            // replaces it when the owner's layout is skipped.
                            if (FloatComparer.Compare(parentBox.Right, line.Box().Right, 0.0001f) >= 0)
                            {
                                line.Label(range.Text.TrimEnd(' '));
                                SizeF postText = resolver.MeasureRunSize(range, line.Label());
                                float postSpaceW = line.Box().Width - postText.Width;
                                extraSpace = line.Owner().LayoutInfo().IsSkipped()
                                    ? postSpaceW
                                    : postSpaceW + extraSpace;
                                line.Box(new RectangleF(line.Box().Location, postText));
                                line.IsWrapped(true);
                            }
                        }
                        else if (i <= firstIndex)
                        {
                            // A trimmed leading run moves startIndex to itself, so the later
                            // widening starts from this item.
                            startIndex = i;
                        }
                        else if (i > lastIndex)
                        {
                            if (!string.IsNullOrEmpty(line.Label()))
                            {
                                line.Label(line.Label().TrimEnd(' '));
                            }
                        }
                    }
                }
            }
            else
            {
                FieldResult rng = line.Owner() as FieldResult;
                if (rng == null || rng.Text() == null)
                {
                    spaceNum[i] = 0;
                }
                else
                {
                    // The field result is refreshed first so that the trims act on its current
                    // text.
                    rng.Refresh();
                    if (i == firstIndex && i == lastIndex)
                    {
                        int length = rng.Text().Length;
                        if (!flag)
                        {
                            // An empty char array makes TrimStart remove all whitespace, not only
                            // spaces as in the text-run branch.
                            rng.Text(rng.Text().TrimStart(new char[0]));
                        }
                        rng.Text(rng.Text().TrimEnd(new char[0]));
                        // delsp adds up the removed characters; once it is positive,
                        // ShrinkToResult narrows the box and credits the difference to extraSpace.
                        delsp += length - rng.Text().Length;
                        if (delsp > 0)
                        {
                            ShrinkToResult(line, rng, resolver, ref extraSpace);
                        }
                    }
                    else if (i <= firstIndex)
                    {
                        if (!flag)
                        {
                            rng.Text(rng.Text().TrimStart(new char[0]));
                        }
                    }
                    else if (i == lastIndex)
                    {
                        int length = rng.Text().Length;
                        rng.Text(rng.Text().TrimEnd(new char[0]));
                        delsp += length - rng.Text().Length;
                        if (delsp > 0)
                        {
                            ShrinkToResult(line, rng, resolver, ref extraSpace);
                        }
                    }
                    else if (i > lastIndex)
                    {
                        // Items after the last index lose their trailing spaces, and their width
                        // is set to the measured result while the height is kept.
                        rng.Text(rng.Text().TrimEnd(' '));
                        RectangleF rPostTxt = line.Box();
                        SizeF rngText = rng.Measure(resolver);
                        line.Box(new RectangleF(rPostTxt.Location, new SizeF(rngText.Width, line.Box().Height)));
                    }
                    text = rng.ResultText();
                    if (flag && firstIndex >= i)
                    {
                        text = text.TrimStart(' ');
                    }
                }
            }
            if (text != null)
            {
                // Spaces are counted as the number of pieces minus one. For example, "a b  c"
                // splits into 4 pieces, which gives 3; the count is also stored on the item
                // through Level.
                int strEmptyCount = text.Split(' ').Length - 1;
                spaceNum[i] = strEmptyCount;
                lins[i].Level(strEmptyCount);
                sp += strEmptyCount;
            }
            // When the run's text equals this marker, the spaces counted so far are discarded and
            // justification restarts at this item.
            if (field != null && field.Text == BookmarkStart.b("", 1))
            {
                sp = 0;
                startIndex = i;
            }
        }

        // The bounds grow by extraSpace but are clamped so their right edge does not pass
        // TopEdge().
        bounds.Width += (float)extraSpace;
        if (bounds.Right > TopEdge())
        {
            bounds.Width -= bounds.Right - TopEdge();
        }
        // space is the width given to each counted space. For example, with space 2, an item with
        // 3 spaces grows by 6, and every later item is shifted 6 further right.
        float space = DistributeSpace(sp, extraSpace, spaceNum, startIndex);
        double shift = 0d;
        int remaining = sp;
        for (int key = startIndex; key < spaceNum.Length; key++)
        {
            LayoutItem item = lins[key];
            DocumentNode2 node = item.Owner() as DocumentNode2;
            FieldResult result = null;
            // Each item is first shifted by the widening of the items before it, and only then
            // widened itself.
            item.Shift(shift, 0d, true);
            if (node == null)
            {
                result = item.Owner() as FieldResult;
            }
            if (node == null && result == null)
                continue;
            RectangleF box = item.Box();
            double extra = space * spaceNum[key];
            // When the next child's owner uses a tab layout, this item gets no extra width. Its
            // spaces leave the remaining count, and the share is worked out again for the later
            // items from the space not yet used.
            if (key != spaceNum.Length - 1
                && Children().ItemAt(key + 1).Owner() != null
                && Children().ItemAt(key + 1).Owner().LayoutInfo() is TabLayout)
            {
                extra = 0d;
                remaining -= spaceNum[key];
                space = DistributeSpace(remaining, extraSpace - shift, spaceNum, key + 1);
            }
            box.Width += (float)extra;
            item.Box(box);
            shift += extra;
        }
    }

    /// <summary>
    /// Narrows the box to the measured result and keeps its position and height. For example, a box
    /// 50 wide with a result 42 wide adds 8 to extraSpace.
    /// </summary>
    private static void ShrinkToResult(LayoutItem line, FieldResult rng, FontResolver resolver, ref double extraSpace)
    {
        SizeF rngText = rng.Measure(resolver);
        RectangleF rPostTxt = line.Box();
        extraSpace += rPostTxt.Width - rngText.Width;
        line.Box(new RectangleF(rPostTxt.X, rPostTxt.Y, rngText.Width, rPostTxt.Height));
    }
    #endregion

    /// <summary>
    /// Walks from the last item back to the first. Items with null text are passed over, and the
    /// walk ends at the first non-null text that does not end with the marker string.
    /// </summary>
    private void ArrangeLines(int lineCount, string[] texts, ref int[] spaceCounts, ref int totalSpaces, ref double extraSpace, List<LayoutItem> items, FontResolver resolver)
    {
        int num3 = lineCount - 1;
        while (num3 >= 0)
        {
            if (texts[num3] != null)
            {
                if (!texts[num3].EndsWith(BookmarkStart.b("", 16)))
                    return;
                // The trailing spaces are taken off the item's count, the total and its Level, all
                // through refs so the caller sees the change.
                int delSpace = texts[num3].Length - texts[num3].TrimEnd(' ').Length;
                spaceCounts[num3] -= delSpace;
                totalSpaces -= delSpace;
                LayoutItem val = items[num3];
                val.Level(val.Level() - delSpace);
                // An item made only of spaces collapses to zero width and the walk goes on to the
                // previous item. Its width joins extraSpace only when TopEdge() is positive and
                // the box ends within it.
                if (delSpace == texts[num3].Length)
                {
                    if (TopEdge() > 0f && items[num3].Box().Right <= TopEdge())
                    {
                        extraSpace += items[num3].Box().Width;
                    }
                    RectangleF location = items[num3].Box();
                    items[num3].Box(new RectangleF(location.Location, new SizeF(0f, items[num3].Box().Height)));
                }
                else if (delSpace > 0)
                {
                    // A partly trimmed item gets a shortened label or field text, a box narrowed
                    // to the measured width and its freed width in extraSpace. It is then marked
                    // wrapped and the walk ends.
                    if (items[num3].Owner() is DocumentNode2)
                    {
                        TextRange textRange = items[num3].Owner() as TextRange;
                        items[num3].Label(texts[num3].TrimEnd(' '));
                        SizeF measuredLength = resolver.MeasureRunSize(textRange, textRange.Text.TrimEnd(' '));
                        float num1 = items[num3].Box().Width - measuredLength.Width;
                        extraSpace = items[num3].Owner().LayoutInfo().IsSkipped() ? num1 : num1 + extraSpace;
                        items[num3].Box(new RectangleF(items[num3].Box().Location, new SizeF(measuredLength.Width, items[num3].Box().Height)));
                    }
                    else if (items[num3].Owner() is FieldResult)
                    {
                        FieldResult result = items[num3].Owner() as FieldResult;
                        result.Text(texts[num3].TrimEnd(' '));
                        SizeF measuredLength2 = result.Measure(resolver);
                        float num2 = items[num3].Box().Width - measuredLength2.Width;
                        extraSpace = items[num3].Owner().LayoutInfo().IsSkipped() ? num2 : num2 + extraSpace;
                        items[num3].Box(new RectangleF(items[num3].Box().Location, new SizeF(measuredLength2.Width, items[num3].Box().Height)));
                    }
                    items[num3].IsWrapped(true);
                    return;
                }
            }
            num3--;
        }
    }
}
