/*
 * Stretches a laid-out line to full width by trimming spaces at its edges and spreading the
 * leftover width over the spaces between words. JustifyLine works on a copy of Children, where
 * each child's Parent is a text range or a TextSegment. It trims edge spaces and adds any width
 * they freed to remainWidth, then counts spaces per child. It then gets a per-space width from
 * ScaleValues and widens each child from charSpacingIndex onward, while tracking the offset built
 * up so far. TrimTrailingSpaces does a similar trim of trailing spaces, working backward through a
 * caller-supplied list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FrameLayout : IDisposable
{
    /// <summary>
    /// Justifies the line by spreading the remaining width over its spaces.
    /// </summary>
    public void JustifyLine(spr᪹ renderer, double remainWidth, ref int charSpacingIndex)
    {
        // Paragraph nodes keep their leading spaces in TextSegment items, though those spaces are
        // left out of the space count further down.
        bool isParagraph = false;
        var list = new List<FrameLayout>(Children);
        if (currentNode is Paragraph)
        {
            isParagraph = true;
        }

        // Holds one space count per child, filled in the first loop and read when widths are
        // spread in the second loop.
        int[] spaceCountArray = new int[list.Count];
        int totalSpaceCount = 0, trimmedSpaceCount = 0;
        int startIndex = 0, endIndex = 0;
        if (list.Count > 0)
        {
            // The renderer gives the boundary indices: children at or before startIndex have
            // leading spaces trimmed, and those at or after endIndex have trailing spaces trimmed.
            startIndex = renderer.ᜀ(Children, list[0], true);
            endIndex = renderer.ᜀ(Children, list[list.Count - 1], false);
        }

        for (int i = 0; i < spaceCountArray.Length; i++)
        {
            FrameLayout tmpRender = list[i];
            sprᷩ textRange = tmpRender.Parent as sprᷩ;
            string text = null;
            if (textRange != null)
            {
                text = textRange.Text;
                TextRange tempTxtRange = tmpRender.Parent as TextRange;
                if (tempTxtRange != null)
                {
                    if (i == startIndex && i == endIndex)
                        text = tempTxtRange.Text.Trim(' ');
                    else if (i <= startIndex)
                        text = tempTxtRange.Text.TrimStart(' ');
                    else if (i >= endIndex)
                        text = tempTxtRange.Text.TrimEnd(' ');

                    // Layout is changed only when trimming altered the text, and not when the
                    // container is both KeepTogether and KeepWithNext.
                    if (text != tempTxtRange.Text
                        && !(tmpRender.Container.KeepTogether && tmpRender.Container.KeepWithNext))
                    {
                        if (i == endIndex)
                        {
                            RectangleF containerFrame = tmpRender.Container.Frame;
                            // The last item is shrunk only when its right edge does not pass the
                            // container's right edge, within a 0.0001 tolerance.
                            if (NumericHelper.ᜀ(containerFrame.Right, tmpRender.Frame.Right, 0.0001f) >= 0)
                            {
                                tmpRender.Text = tempTxtRange.Text.TrimEnd(' ');
                                SizeF size = renderer.ᜀ(tempTxtRange, tmpRender.Text);
                                float spaceWidth = tmpRender.Frame.Width - size.Width;
                                // Depending on the parent's flag, the freed width either replaces
                                // remainWidth or is added to it.
                                remainWidth = tmpRender.Parent.ᜁ().__n9ba8e90e2376b82eff7294a5() ? spaceWidth : spaceWidth + remainWidth;
                                tmpRender.Frame = new RectangleF(tmpRender.Frame.Location, size);
                                tmpRender.IsJustified = true;
                            }
                        }
                        else if (i <= startIndex)
                        {
                            charSpacingIndex = i;
                        }
                        else if (i > endIndex && !string.IsNullOrEmpty(tmpRender.Text))
                        {
                            tmpRender.Text = tmpRender.Text.TrimEnd(' ');
                        }
                    }
                }
            }
            else
            {
                TextSegment textSegment = tmpRender.Parent as TextSegment;
                // A child with no TextSegment text has no spaces and gets no extra width.
                if (textSegment == null || textSegment.ᜅ() == null)
                {
                    spaceCountArray[i] = 0;
                }
                else
                {
                    textSegment.ᜂ();
                    if (i == startIndex && i == endIndex)
                    {
                        int length = textSegment.ᜅ().Length;
                        if (!isParagraph)
                            textSegment.ᜀ(textSegment.ᜅ().TrimStart());
                        textSegment.ᜀ(textSegment.ᜅ().TrimEnd());
                        // Counts the spaces removed: a 6-character "  ab  " trimmed to "ab" adds
                        // 4. Only then is the frame narrowed and the freed width added to
                        // remainWidth.
                        trimmedSpaceCount += length - textSegment.ᜅ().Length;
                        if (trimmedSpaceCount > 0)
                        {
                            SizeF size = textSegment.ᜀ(renderer);
                            remainWidth += tmpRender.Frame.Width - size.Width;
                            tmpRender.Frame = new RectangleF(tmpRender.Frame.X, tmpRender.Frame.Y, size.Width, tmpRender.Frame.Height);
                        }
                    }
                    else if (i <= startIndex)
                    {
                        if (!isParagraph)
                            textSegment.ᜀ(textSegment.ᜅ().TrimStart());
                    }
                    else if (i == endIndex)
                    {
                        int length = textSegment.ᜅ().Length;
                        textSegment.ᜀ(textSegment.ᜅ().TrimEnd());
                        trimmedSpaceCount += length - textSegment.ᜅ().Length;
                        if (trimmedSpaceCount > 0)
                        {
                            SizeF size = textSegment.ᜀ(renderer);
                            remainWidth += tmpRender.Frame.Width - size.Width;
                            tmpRender.Frame = new RectangleF(tmpRender.Frame.X, tmpRender.Frame.Y, size.Width, tmpRender.Frame.Height);
                        }
                    }
                    else if (i > endIndex)
                    {
                        textSegment.ᜀ(textSegment.ᜅ().TrimEnd(' '));
                        tmpRender.Frame = new RectangleF(tmpRender.Frame.Location,
                            new SizeF(textSegment.ᜀ(renderer).Width, tmpRender.Frame.Height));
                    }

                    // In paragraphs, leading spaces were kept in the segment, so they are stripped
                    // here only so they are not counted.
                    text = textSegment.ᜁ();
                    if (isParagraph && i <= startIndex)
                        text = text.TrimStart(' ');
                }
            }

            if (text != null)
            {
                // Splitting on single spaces gives one more part than there are spaces, so "a b
                // c" splits into 4 parts and counts 3.
                int spaceCount = text.Split(' ').Length - 1;
                spaceCountArray[i] = spaceCount;
                list[i].Level = spaceCount;
                totalSpaceCount += spaceCount;
            }

            // When the text matches this marker, counting restarts and widening begins at this
            // child, so spaces before it get no extra width.
            if (textRange != null && textRange.Text == BookmarkStart.b("", 12))
            {
                totalSpaceCount = 0;
                charSpacingIndex = i;
            }
        }

        // Adds the leftover width to the line bounds, then clips the right edge to SpaceAfter. For
        // example, with Right at 110 and SpaceAfter at 100, Width drops by 10.
        bounds.Width += (float)remainWidth;
        if (bounds.Right > SpaceAfter)
            bounds.Width -= bounds.Right - SpaceAfter;

        float spaceUnit = ScaleValues(totalSpaceCount, remainWidth, spaceCountArray, charSpacingIndex);
        double offset = 0d;
        int remainSpaceCount = totalSpaceCount;
        // Each item is widened by spaceUnit times its space count, and offset carries the total
        // extra width added to items before it.
        for (int i = charSpacingIndex; i < spaceCountArray.Length; i++)
        {
            FrameLayout item = list[i];
            sprᷩ itemTextRange = item.Parent as sprᷩ;
            TextSegment itemSegment = null;
            // This call comes before the type check, so it still runs for children that are
            // skipped.
            item.ᜁ(offset, 0d, true);
            if (itemTextRange == null)
                itemSegment = item.Parent as TextSegment;
            if (itemTextRange == null && itemSegment == null)
                continue;

            RectangleF frame = item.Frame;
            double extraWidth = spaceUnit * spaceCountArray[i];
            // If the next child's parent resolves to sprᾪ, this item gets no extra width. Its
            // spaces are taken out of the remaining count, and spaceUnit is worked out again for
            // the items after it, using the width not yet handed out.
            if (i != spaceCountArray.Length - 1
                && Children.ᜀ(i + 1).Parent != null
                && Children.ᜀ(i + 1).Parent.ᜁ() is sprᾪ)
            {
                extraWidth = 0d;
                remainSpaceCount -= spaceCountArray[i];
                spaceUnit = ScaleValues(remainSpaceCount, remainWidth - offset, spaceCountArray, i + 1);
            }
            frame.Width += (float)extraWidth;
            item.Frame = frame;
            // With spaceUnit 2 and 3 spaces, the item grows by 6 and every later item's offset
            // grows by 6.
            offset += extraWidth;
        }
    }

    /// <summary>
    /// Removes trailing spaces from the last items of the line.
    /// </summary>
    private void TrimTrailingSpaces(int renderListCount, string[] textArray, ref int[] spaceCountArray, ref int totalSpaceCount
                                                 , ref double remainWidth, List<FrameLayout> renderList, spr᪹ renderer)
    {
        // Walks backward from the end, skipping null entries and stopping at the first text
        // without the marker ending.
        for (int i = renderListCount - 1; i >= 0; i--)
        {
            if (textArray[i] == null)
                continue;
            if (!textArray[i].EndsWith(BookmarkStart.b("", 6)))
                return;

            // Counts trailing spaces: "ab  " has length 4 and trims to 2 characters, giving 2. The
            // counts and the item's Level are lowered by that amount.
            int spaceMissing = textArray[i].Length - textArray[i].TrimEnd(' ').Length;
            spaceCountArray[i] -= spaceMissing;
            totalSpaceCount -= spaceMissing;
            FrameLayout item1 = renderList[i];
            item1.Level = item1.Level - spaceMissing;

            // An item made only of spaces drops to zero width, and the scan goes on to the item
            // before it. Its width goes back to remainWidth only when SpaceAfter is positive and
            // the item ends at or before it.
            if (spaceMissing == textArray[i].Length)
            {
                if (SpaceAfter > 0f)
                {
                    RectangleF rech = renderList[i].Frame;
                    if (rech.Right <= SpaceAfter)
                        remainWidth += renderList[i].Frame.Width;
                }
                renderList[i].Frame = new RectangleF(renderList[i].Frame.Location, new SizeF(0f, renderList[i].Frame.Height));
                continue;
            }

            // If nothing was trimmed, the scan simply moves on to the previous item.
            if (spaceMissing <= 0)
                continue;

            if (renderList[i].Parent is sprᷩ)
            {
                TextRange texrRange = renderList[i].Parent as TextRange;
                renderList[i].Text = textArray[i].TrimEnd(' ');
                SizeF size = renderer.ᜀ(texrRange, texrRange.Text.TrimEnd(' '));
                float spaceWidth = renderList[i].Frame.Width - size.Width;
                remainWidth = renderList[i].Parent.ᜁ().__n9ba8e90e2376b82eff7294a5() ? spaceWidth : spaceWidth + remainWidth;
                renderList[i].Frame = new RectangleF(renderList[i].Frame.Location, new SizeF(size.Width, renderList[i].Frame.Height));
            }
            else if (renderList[i].Parent is TextSegment)
            {
                TextSegment textSegment = renderList[i].Parent as TextSegment;
                textSegment.ᜀ(textArray[i].TrimEnd(' '));
                SizeF size = textSegment.ᜀ(renderer);
                float spaceWidth = renderList[i].Frame.Width - size.Width;
                // As in JustifyLine, the parent's flag decides whether the freed width replaces
                // remainWidth or is added to it.
                remainWidth = renderList[i].Parent.ᜁ().__n9ba8e90e2376b82eff7294a5() ? spaceWidth : spaceWidth + remainWidth;
                renderList[i].Frame = new RectangleF(renderList[i].Frame.Location, new SizeF(size.Width, renderList[i].Frame.Height));
            }

            // Only one item that still has text is trimmed and marked justified; the method
            // returns right after it.
            renderList[i].IsJustified = true;
            return;
        }
    }
}
