/*
 * Line-wrapping and text-classification helpers for the layouter. WrapLine measures growing
 * prefixes of a run with the given TextMeasurer to find how many characters fit in the remaining
 * width. It then pulls that index back to a word start, keeps it, or returns -1, depending on
 * whether the text holds characters above U+00FF (found by IsSingleByteText), on prefixLength and
 * on how the measured pieces compare with the full line width. The other members answer smaller
 * questions: punctuation around a break, table-cell membership, left-tab overflow, encoded length,
 * per-character regex tests and the next space boundary.
 */
using System;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
    /// <summary>
    /// Every width comes from the Width of what the measurer returns for a string. Results are a
    /// character index into text or -1.
    /// </summary>
    internal int WrapLine(string text, TextMeasurer measurer, string lineText, int prefixLength, int breakIndex, bool forceBreak, bool breakAtWords, double remainingWidth, float lineWidth)
    {
        // A break index the caller already has is kept as is unless a forced break or word
        // breaking asks for it to be recomputed.
        if (breakIndex >= 0 && !forceBreak && !breakAtWords)
        {
            return breakIndex;
        }
        // breakIndex becomes the first i whose (i+1)-character prefix is wider than
        // remainingWidth. For example, if "abc" of "abcd" is too wide, i is 2, so two characters
        // fit. If nothing overflows, it ends as Length-1, or 1 for a single fitting character.
        // Empty text skips the loop and keeps the incoming value.
        for (int i = 0; i < text.Length; i++)
        {
            float width = measurer.__n5feceb66ffc86f38d952786c(this, text.Substring(0, i + 1)).Width;
            if (width > remainingWidth)
            {
                breakIndex = i;
                break;
            }
            breakIndex = text.Length == 1 ? 1 : i;
        }
        string[] words = text.Split(new char[1]
        {
            ' '
        });
        // The word scans subtract from remaining the lengths of words that fit within it, without
        // counting the spaces between them.
        int remaining = breakIndex;
        // hasWideChars is true when any character is above U+00FF. The 26-character cap limits the
        // word scan to short break positions.
        bool hasWideChars = IsSingleByteText(text);
        bool scanWords = hasWideChars && prefixLength > 1 && breakIndex <= 26;
        if (breakAtWords)
        {
            if (scanWords)
            {
                for (int i = 0; i < words.Length; i++)
                {
                    if (words[i].Length <= remaining)
                    {
                        remaining -= words[i].Length;
                        continue;
                    }
                    float wordWidth = measurer.__n5feceb66ffc86f38d952786c(this, words[i]).Width;
                    if (wordWidth <= remainingWidth)
                    {
                        // This backs up to just before the overflowing word. For example, for "ab
                        // cdef" with breakIndex 4, remaining drops to 2 after "ab", and 4-(2+1)
                        // gives 1.
                        breakIndex -= remaining + 1;
                        return breakIndex;
                    }
                    // A too-wide first word that would still fit on an empty line gives -1 instead
                    // of a split.
                    if (i == 0 && wordWidth < lineWidth)
                    {
                        return -1;
                    }
                    return breakIndex;
                }
                return breakIndex;
            }
            if (!hasWideChars && prefixLength > 1)
            {
                // The width of the first prefixLength characters decides between a word scan, -1
                // and a character break.
                float prefixWidth = measurer.__n5feceb66ffc86f38d952786c(this, text.Substring(0, prefixLength)).Width;
                if (prefixWidth < remainingWidth)
                {
                    for (int i = 0; i < words.Length; i++)
                    {
                        if (words[i].Length <= remaining)
                        {
                            remaining -= words[i].Length;
                            continue;
                        }
                        if (measurer.__n5feceb66ffc86f38d952786c(this, words[i]).Width <= remainingWidth)
                        {
                            breakIndex -= remaining + 1;
                        }
                        return breakIndex;
                    }
                    return breakIndex;
                }
                if (prefixWidth < lineWidth)
                {
                    return -1;
                }
                // When not even the first character fits and it is wider than a positive line
                // width, 1 is returned so that at least one character is placed.
                if (breakIndex == 0 && !string.IsNullOrEmpty(text))
                {
                    float firstWidth = measurer.__n5feceb66ffc86f38d952786c(this, text.Substring(0, 1)).Width;
                    if (firstWidth > lineWidth && lineWidth > 0f)
                    {
                        return 1;
                    }
                }
                return breakIndex;
            }
            float lineTextWidth;
            float textWidth;
            if (hasWideChars)
            {
                lineTextWidth = measurer.__n5feceb66ffc86f38d952786c(this, lineText).Width;
                textWidth = measurer.__n5feceb66ffc86f38d952786c(this, text).Width;
            }
            else
            {
                textWidth = measurer.__n5feceb66ffc86f38d952786c(this, text).Width;
                lineTextWidth = measurer.__n5feceb66ffc86f38d952786c(this, lineText).Width;
            }
            // Substring(0, 0) would measure nothing, so a zero index measures one character
            // instead.
            int length = breakIndex == 0 ? breakIndex + 1 : breakIndex;
            float headWidth = measurer.__n5feceb66ffc86f38d952786c(this, text.Substring(0, length)).Width;
            // For wide text, any line text narrower than the line gives -1. Otherwise -1 needs
            // more than 0.5 of slack: with lineWidth 100, a lineTextWidth of 99.6 falls through.
            if (hasWideChars ? lineTextWidth < lineWidth : lineWidth - lineTextWidth > 0.5f)
            {
                return -1;
            }
            if (textWidth > lineWidth && headWidth < remainingWidth)
            {
                return breakIndex;
            }
            if (headWidth >= lineWidth || textWidth <= remainingWidth)
            {
                return breakIndex + 1;
            }
            if (lineWidth >= textWidth)
            {
                return -1;
            }
            return breakIndex;
        }
        if (scanWords)
        {
            for (int i = 0; i < words.Length; i++)
            {
                if (words[i].Length <= remaining)
                {
                    remaining -= words[i].Length;
                    continue;
                }
                float wordWidth = measurer.__n5feceb66ffc86f38d952786c(this, words[i]).Width;
                // Here a word also counts as movable when it is merely narrower than a full line.
                if (wordWidth <= remainingWidth || wordWidth < lineWidth)
                {
                    breakIndex -= remaining + 1;
                }
                return breakIndex;
            }
            return breakIndex;
        }
        if (!hasWideChars && prefixLength > 1)
        {
            for (int i = 0; i < words.Length; i++)
            {
                if (words[i].Length <= remaining)
                {
                    remaining -= words[i].Length;
                    continue;
                }
                float wordWidth = measurer.__n5feceb66ffc86f38d952786c(this, words[i]).Width;
                // Unlike the other scans, this one continues after backing up. Later words are
                // compared against the same remaining value, so breakIndex can move back more than
                // once.
                if (wordWidth <= remainingWidth)
                {
                    breakIndex -= remaining + 1;
                    continue;
                }
                if (wordWidth > lineWidth)
                {
                    return breakIndex;
                }
                return -1;
            }
            return breakIndex;
        }
        float fullWidth = measurer.__n5feceb66ffc86f38d952786c(this, text).Width;
        float otherWidth = measurer.__n5feceb66ffc86f38d952786c(this, lineText).Width;
        // The computed index is kept only when the whole run overflows both the remaining space
        // and a full line, or when lineText alone is wider than the line.
        if ((fullWidth > remainingWidth && fullWidth > lineWidth) || otherWidth > lineWidth)
        {
            return breakIndex;
        }
        return -1;
    }

    /// <summary>
    /// Starts from index, looks for opening punctuation just before it, then adds one for each
    /// closing punctuation mark directly after it. Any exception is swallowed and result keeps the
    /// value it held at that point. With index 0 the left part is empty, so index is returned.
    /// </summary>
    private int FindTrailingBreak(string text, int index)
    {
        int result = index;
        try
        {
            string text1 = text.Substring(0, index);
            char[] array = text1.ToCharArray();
            string text2 = text.Substring(index, text.Length - index);
            char[] array2 = text2.ToCharArray();
            int j = array.Length - 1;
            while (j < array.Length)
            {
                result = text.Length - 1;
                if (!char.IsPunctuation(array[j]) || !TextPunctuation.IsOpeningPunctuation(array[j]))
                {
                    break;
                }
                result--;
                j--;
            }
            for (int k = 0; k < array2.Length; k++)
            {
                if (!char.IsPunctuation(array2[k]) || !TextPunctuation.IsClosingPunctuation(array2[k]))
                {
                    break;
                }
                result++;
            }
        }
        catch (Exception)
        {
        }
        return result;
    }

    /// <summary>
    /// The first non-null of Owner as a Paragraph, OwnerParagraph and OwnerEmptyParagraph decides.
    /// If none is set, the range is treated as not in a cell.
    /// </summary>
    internal bool IsParagraphInCell(TextRange textRange)
    {
        if (textRange.Owner is Paragraph)
        {
            return (textRange.Owner as Paragraph).IsInCell;
        }
        if (textRange.OwnerParagraph != null)
        {
            return textRange.OwnerParagraph.IsInCell;
        }
        if (textRange.OwnerEmptyParagraph != null)
        {
            return textRange.OwnerEmptyParagraph.IsInCell;
        }
        return false;
    }

    /// <summary>
    /// Only a left-justified TabLayout held in the hi value of a preceding TextRange is checked. It
    /// compares the tab's margin plus this run's width with limit.
    /// </summary>
    private bool ExceedsPreviousRun(TextRange textRange, SizeF size, float limit)
    {
        if (textRange.PreviousSibling != null && textRange.PreviousSibling is TextRange)
        {
            TabLayout tab = (textRange.PreviousSibling as TextRange).hi as TabLayout;
            if (tab != null && tab.Justification() == TabJustification.Left)
            {
                return tab.Margin() + size.Width > limit;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true as soon as one character is above U+00FF. Empty or all-Latin-1 text gives
    /// false.
    /// </summary>
    internal bool IsSingleByteText(string text)
    {
        char[] array = text.ToCharArray();
        bool result = false;
        int num = 0;
        while (num < array.Length)
        {
            char c = array[num];
            if (c <= 'ÿ')
            {
                num++;
                continue;
            }
            result = true;
            break;
        }
        return result;
    }

    /// <summary>
    /// Any difference between the character count and the Encoding.Default byte count means some
    /// character took more or fewer than one byte.
    /// </summary>
    internal bool HasMultiByteChars(string text)
    {
        int length = text.Length;
        if (length == 0)
        {
            return false;
        }
        int byteCount = Encoding.Default.GetBytes(text).Length;
        return length != byteCount;
    }

    /// <summary>
    /// The pattern comes from BookmarkStart.b, and each character is matched on its own, so only
    /// single-character matches count. A new Regex is built on every call.
    /// </summary>
    internal bool ContainsSpecialChar(string text)
    {
        char[] value = text.ToCharArray();
        Regex regex = new Regex(BookmarkStart.b("", 7));
        foreach (char c2 in value)
        {
            if (regex.IsMatch(c2.ToString()))
            {
                return true;
            }
        }
        return false;
    }

    internal bool ContainsDelimiterChar(string text)
    {
        char[] value = text.ToCharArray();
        Regex regex = new Regex(BookmarkStart.b("", 17));
        foreach (char c2 in value)
        {
            if (regex.IsMatch(c2.ToString()))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the distance from start to just past the first space that is followed by a
    /// non-space. For example, "ab cd" from 0 gives 3. Reaching the last character without such a
    /// space gives 1, and a start at or past the end gives -1.
    /// </summary>
    private int FindSpaceBoundary(string text, int start)
    {
        int result = -1;
        if (text.Length - start <= 0)
        {
            return result;
        }
        int length = text.Length;
        for (int i = start; i < length; i++)
        {
            if (i == length - 1)
            {
                result = 1;
                break;
            }
            if (text[i] == ' ' && text[i + 1] != ' ')
            {
                result = i - start + 1;
                break;
            }
        }
        return result;
    }
}
