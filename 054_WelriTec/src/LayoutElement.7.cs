/*
 * Justifies a laid-out line by spreading spare horizontal width over the spaces in its text and
 * field children. LayoutParagraph trims spaces at the line's start and end indices (as reported by
 * FindTextIndex), adds the width freed at the end to extraWidth, and counts the spaces left in
 * each child. It then widens the line's bounds, gets the width to add per space from
 * ScaleChildren, and shifts and widens each child in order. TrimLineEnds walks children backward,
 * strips trailing spaces and folds the freed width into extraWidth. Both methods change child
 * bounds, Text, Level and IsTableRow in place.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutElement
{
    /// <summary>
    /// startIndex is both read and written: children before it are neither shifted nor widened, and
    /// the loop below may move it forward.
    /// </summary>
    public void LayoutParagraph(LayoutContext context, double extraWidth, ref int startIndex)
    {
        bool isParagraph = owner is Paragraph;

        List<LayoutElement> listTemp = new List<LayoutElement>(Children());

        // Per-child space counts, indexed like listTemp; ScaleChildren and the second loop read
        // them by the same index.
        int[] aryWordSpaceCount = new int[listTemp.Count];
        int totalSpaceCount = 0;
        int removedCount = 0;

        int beginTextItr = 0;

        int endTextItr = 0;

        if (listTemp.Count > 0)
        {
            // These indices bound the trimming: children at or before beginTextItr lose leading
            // spaces, and children at or after endTextItr lose trailing ones.
            beginTextItr = context.FindTextIndex(Children(), listTemp[0], true);
            endTextItr = context.FindTextIndex(Children(), listTemp[listTemp.Count - 1], false);
        }

        for (int j = 0; j < aryWordSpaceCount.Length; ++j)
        {
            LayoutElement itr = listTemp[j];

            TextElement textElement = itr.Owner() as TextElement;

            string text = null;

            if (null != textElement)
            {
                text = textElement.Text;

                TextRange txt = itr.Owner() as TextRange;

                if (null != txt)
                {
                    // A child that is both the start and the end loses spaces on both sides; this
                    // check has to come first, or the start branch would catch it.
                    if (j == beginTextItr && j == endTextItr)
                    {
                        text = txt.Text.Trim(' ');
                    }
                    else if (j <= beginTextItr)
                    {
                        text = txt.Text.TrimStart(' ');
                    }
                    else if (j >= endTextItr)
                    {
                        text = txt.Text.TrimEnd(' ');
                    }

                    // Only a trim that changed the text is applied, and never on the starting part
                    // of a wrapped parent.
                    if (text != txt.Text && !(itr.Parent().IsWrapped && itr.Parent().IsStart))
                    {
                        if (j == endTextItr)
                        {
                            RectangleF parentBounds = itr.Parent().Bounds();

                            // The end child is shrunk only if it does not reach past its parent's
                            // right edge, within a tolerance of 0.0001.
                            if (FloatComparer.Compare(parentBounds.Right, itr.Bounds().Right, 0.0001f) >= 0)
                            {
                                itr.Text = txt.Text.TrimEnd(' ');

                                SizeF size = context.MeasureString(txt, itr.Text);

                                float trimmedWidth = itr.Bounds().Width - size.Width;

                                // Under a standalone parent the freed width replaces extraWidth;
                                // otherwise it is added to it. For example, a 40-wide run
                                // measuring 34 after trimming frees 6.
                                extraWidth = itr.Owner().Parent().IsStandalone() ? trimmedWidth : trimmedWidth + extraWidth;

                                itr.Bounds(new RectangleF(itr.Bounds().Location, size));

                                // IsTableRow marks the element whose text was trimmed;
                                // TrimLineEnds sets it the same way.
                                itr.IsTableRow = true;
                            }
                        }
                        else if (j <= beginTextItr)
                        {
                            // A start child whose leading spaces were cut moves the point from
                            // which widths are later adjusted.
                            startIndex = j;
                        }
                        else if (j > endTextItr && !string.IsNullOrEmpty(itr.Text))
                        {
                            itr.Text = itr.Text.TrimEnd(' ');
                        }
                    }
                }
            }
            else
            {
                FieldLayout field = itr.Owner() as FieldLayout;

                // Fields without display text count no spaces and are left unchanged.
                if (null == field || null == field.DisplayText())
                {
                    aryWordSpaceCount[j] = 0;
                }
                else
                {
                    field.Update();

                    // Leading spaces are trimmed from a field only when the owner is not a
                    // Paragraph. For Paragraph owners they are dropped from the counted text
                    // further down instead.
                    if (j == beginTextItr && j == endTextItr)
                    {
                        int length = field.DisplayText().Length;

                        if (!isParagraph)
                        {
                            field.SetDisplayText(field.DisplayText().TrimStart());
                        }

                        field.SetDisplayText(field.DisplayText().TrimEnd());

                        // removedCount adds up across fields, and a positive total makes the field
                        // be measured again. Its width change is then added to extraWidth.
                        removedCount += length - field.DisplayText().Length;

                        if (removedCount > 0)
                        {
                            SizeF size = field.Measure(context);

                            extraWidth = extraWidth + (itr.Bounds().Width - size.Width);

                            itr.Bounds(new RectangleF(itr.Bounds().X, itr.Bounds().Y, size.Width, itr.Bounds().Height));
                        }
                    }
                    else if (j <= beginTextItr)
                    {
                        if (!isParagraph)
                        {
                            field.SetDisplayText(field.DisplayText().TrimStart());
                        }
                    }
                    else if (j == endTextItr)
                    {
                        int length = field.DisplayText().Length;

                        field.SetDisplayText(field.DisplayText().TrimEnd());

                        removedCount += length - field.DisplayText().Length;

                        if (removedCount > 0)
                        {
                            SizeF size = field.Measure(context);

                            extraWidth = extraWidth + (itr.Bounds().Width - size.Width);

                            itr.Bounds(new RectangleF(itr.Bounds().X, itr.Bounds().Y, size.Width, itr.Bounds().Height));
                        }
                    }
                    else if (j > endTextItr)
                    {
                        // Fields after the end index lose trailing spaces and take their newly
                        // measured width, but extraWidth does not change.
                        field.SetDisplayText(field.DisplayText().TrimEnd(' '));

                        itr.Bounds(new RectangleF(itr.Bounds().Location, new SizeF(field.Measure(context).Width, itr.Bounds().Height)));
                    }

                    text = field.ResultText();

                    if (isParagraph && beginTextItr >= j)
                    {
                        text = text.TrimStart(' ');
                    }
                }
            }

            if (null != text)
            {
                // Splitting on ' ' gives one more piece than there are spaces, so "a b  c" splits
                // into 4 pieces and counts 3 spaces.
                int spaceCount = text.Split(' ').Length - 1;

                aryWordSpaceCount[j] = spaceCount;

                itr.Level = spaceCount;

                totalSpaceCount += spaceCount;
            }

            // When a child's text equals the marker string from BookmarkStart.b, spaces counted so
            // far are dropped and justification starts from that child.
            if (null != textElement && textElement.Text == BookmarkStart.b("", 18))
            {
                totalSpaceCount = 0;

                startIndex = j;
            }
        }

        // The line grows by the freed width but is clipped so it does not pass RightMargin.
        bounds.Width += (float)extraWidth;

        if (bounds.Right > RightMargin)
        {
            bounds.Width -= bounds.Right - RightMargin;
        }

        // Returns the width added per counted space, using only the counts from startIndex onward.
        float spaceWidth = ScaleChildren(totalSpaceCount, extraWidth, aryWordSpaceCount, startIndex);

        double _nextX = 0;

        int remainingCount = totalSpaceCount;

        for (int i = startIndex; i < aryWordSpaceCount.Length; i++)
        {
            LayoutElement key1 = listTemp[i];

            // Every child from startIndex is shifted by the total width added before it, even
            // children that are not widened themselves.
            key1.OffsetAll(_nextX, 0, true);

            if (!(key1.Owner() is TextElement) && !(key1.Owner() is FieldLayout))
            {
                continue;
            }

            RectangleF key2 = key1.Bounds();

            double key3 = spaceWidth * aryWordSpaceCount[i];

            // If the next child belongs to a TabLayout, this child gets no extra width. The
            // per-space width is then worked out again for the children after it, using the width
            // not yet given out.
            if (i != aryWordSpaceCount.Length - 1
                && null != Children().GetItem(i + 1).Owner()
                && Children().GetItem(i + 1).Owner().Parent() is TabLayout)
            {
                key3 = 0;

                remainingCount -= aryWordSpaceCount[i];

                spaceWidth = ScaleChildren(remainingCount, extraWidth - _nextX, aryWordSpaceCount, i + 1);
            }

            // For example, a per-space width of 2 on a child with 3 spaces widens it by 6 and
            // shifts every later child by 6.
            key2.Width += (float)key3;

            key1.Bounds(key2);

            _nextX += key3;
        }
    }

    /// <summary>
    /// Walks from count-1 back to 0, removing trailing spaces from the last children and keeping
    /// spaceCounts, totalSpaceCount, Level and extraWidth in step. It stops at the first child
    /// whose text does not end with the marker string, or after the first child that keeps some
    /// text.
    /// </summary>
    private void TrimLineEnds(int count, string[] texts, ref int[] spaceCounts, ref int totalSpaceCount, ref double extraWidth, List<LayoutElement> elements, LayoutContext context)
    {
        for (int j = count - 1; j >= 0; j--)
        {
            // Children with no text are passed over without ending the walk.
            if (null == texts[j])
            {
                continue;
            }

            if (!texts[j].EndsWith(BookmarkStart.b("", 16)))
            {
                return;
            }

            // Number of trailing spaces, e.g. 2 for "ab  ".
            int _value = texts[j].Length - texts[j].TrimEnd(' ').Length;

            spaceCounts[j] -= _value;

            totalSpaceCount -= _value;

            elements[j].Level = elements[j].Level - _value;

            // A child made only of spaces collapses to zero width and the walk goes on to the
            // previous child. Its old width becomes extra only if RightMargin is positive and the
            // child ends within it.
            if (_value == texts[j].Length)
            {
                if (RightMargin > 0 && elements[j].Bounds().Right <= RightMargin)
                {
                    extraWidth += elements[j].Bounds().Width;
                }

                elements[j].Bounds(new RectangleF(elements[j].Bounds().Location, new SizeF(0, elements[j].Bounds().Height)));

                continue;
            }

            // Nothing to trim here, so the walk moves on to the previous child.
            if (_value <= 0)
            {
                continue;
            }

            if (elements[j].Owner() is TextElement)
            {
                TextRange txt = elements[j].Owner() as TextRange;

                elements[j].Text = texts[j].TrimEnd(' ');

                SizeF _wid = context.MeasureString(txt, txt.Text.TrimEnd(' '));

                float _value23 = elements[j].Bounds().Width - _wid.Width;

                // As in LayoutParagraph, a standalone parent replaces extraWidth, while other
                // parents add to it.
                extraWidth = elements[j].Owner().Parent().IsStandalone() ? _value23 : _value23 + extraWidth;

                elements[j].Bounds(new RectangleF(elements[j].Bounds().Location, new SizeF(_wid.Width, elements[j].Bounds().Height)));
            }
            else if (elements[j].Owner() is FieldLayout)
            {
                FieldLayout rtmp = elements[j].Owner() as FieldLayout;

                rtmp.SetDisplayText(texts[j].TrimEnd(' '));

                SizeF _wid = rtmp.Measure(context);

                float _value23 = elements[j].Bounds().Width - _wid.Width;

                extraWidth = elements[j].Owner().Parent().IsStandalone() ? _value23 : _value23 + extraWidth;

                elements[j].Bounds(new RectangleF(elements[j].Bounds().Location, new SizeF(_wid.Width, elements[j].Bounds().Height)));
            }

            // Once one child still holds visible text after trimming, it is marked and the walk
            // ends.
            elements[j].IsTableRow = true;

            return;
        }
    }
}
