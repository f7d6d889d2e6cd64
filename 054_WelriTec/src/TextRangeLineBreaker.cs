/*
 * Finds where a run of text should be split to fit a line. It measures ever longer prefixes, then
 * moves the split using word boundaries, wide characters and the widths of the preceding text and
 * of the line. FindBreakIndex does this work and calls ContainsWideCharacters, and every width it
 * uses comes from measurer.ᜀ called with this instance. The other helpers answer separate
 * questions about text or ranges, and no state is kept between calls.
 */
using System;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class TextRangeLineBreaker : cj, IDisposable
{
    /// <summary>
    /// Returns either an index in text or -1, and callers must treat -1 as different from every
    /// index. headLength must not exceed text.Length, or the Substring at the head-width check
    /// throws.
    /// </summary>
    internal int FindBreakIndex(string text, sprᶐ measurer, string precedingText, int headLength, int breakIndex, bool forceBreak, bool wrapWords, double availableWidth, float lineWidth)
    {
        // A known break is kept as it is when neither forcing nor word wrapping asks for a new
        // one.
        if (breakIndex >= 0 && !forceBreak && !wrapWords)
            return breakIndex;

        // Measures prefixes of one, two, three characters and so on. The first prefix wider than
        // availableWidth sets breakIndex to its last character's position. For example, if "abc"
        // fits and "abcd" does not, breakIndex is 3. If everything fits, the result is text.Length
        // - 1, or 1 for a single character. Empty text leaves the incoming breakIndex untouched.
        for (int i = 0; i < text.Length; i++)
        {
            float width = measurer.ᜀ(this, text.Substring(0, i + 1)).Width;
            if (width > availableWidth)
            {
                breakIndex = i;
                break;
            }
            breakIndex = text.Length == 1 ? 1 : i;
        }

        // The word loops below subtract each word's length from remaining, and the separating
        // spaces are not counted. The first word longer than what is left is treated as the word
        // holding the break.
        string[] words = text.Split(new char[] { ' ' });
        int remaining = breakIndex;

        if (wrapWords)
        {
            if (ContainsWideCharacters(text))
            {
                // With a short head, or a break past position 26, the choice depends only on
                // comparing the widths of the preceding text, the whole text and the prefix. For
                // that comparison a break of 0 is measured as one character.
                if (headLength <= 1 || breakIndex > 26)
                {
                    float precedingWidth = measurer.ᜀ(this, precedingText).Width;
                    float textWidth = measurer.ᜀ(this, text).Width;
                    int length = breakIndex == 0 ? breakIndex + 1 : breakIndex;
                    float partWidth = measurer.ᜀ(this, text.Substring(0, length)).Width;
                    if (precedingWidth < lineWidth)
                        return -1;
                    if (textWidth > lineWidth && partWidth < availableWidth)
                        return breakIndex;
                    if (partWidth >= lineWidth || textWidth <= availableWidth)
                        return breakIndex + 1;
                    return lineWidth >= textWidth ? -1 : breakIndex;
                }

                for (int i = 0; i < words.Length; i++)
                {
                    if (words[i].Length <= remaining)
                    {
                        remaining -= words[i].Length;
                        continue;
                    }
                    float wordWidth = measurer.ᜀ(this, words[i]).Width;
                    if (wordWidth <= availableWidth)
                    {
                        // Moves the break back to before the straddling word when that word fits
                        // on a line by itself.
                        breakIndex -= remaining + 1;
                        return breakIndex;
                    }
                    if (i == 0 && wordWidth < lineWidth)
                        return -1;
                    return breakIndex;
                }
                return breakIndex;
            }

            if (headLength <= 1)
            {
                float textWidth = measurer.ᜀ(this, text).Width;
                float precedingWidth = measurer.ᜀ(this, precedingText).Width;
                int length = breakIndex == 0 ? breakIndex + 1 : breakIndex;
                float partWidth = measurer.ᜀ(this, text.Substring(0, length)).Width;
                // Gives -1 when the preceding text falls short of lineWidth by more than half a
                // unit.
                if (lineWidth - precedingWidth > 0.5f)
                    return -1;
                if (textWidth > lineWidth && partWidth < availableWidth)
                    return breakIndex;
                if (partWidth >= lineWidth || textWidth <= availableWidth)
                    return breakIndex + 1;
                return lineWidth >= textWidth ? -1 : breakIndex;
            }

            // headWidth is the width of the first headLength characters. It decides between the
            // word search, -1, and the one-character fallback.
            float headWidth = measurer.ᜀ(this, text.Substring(0, headLength)).Width;
            if (headWidth < availableWidth)
            {
                for (int i = 0; i < words.Length; i++)
                {
                    if (words[i].Length <= remaining)
                    {
                        remaining -= words[i].Length;
                        continue;
                    }
                    if (measurer.ᜀ(this, words[i]).Width <= availableWidth)
                        breakIndex -= remaining + 1;
                    return breakIndex;
                }
                return breakIndex;
            }
            if (headWidth < lineWidth)
                return -1;
            if (breakIndex != 0 || string.IsNullOrEmpty(text))
                return breakIndex;
            float firstWidth = measurer.ᜀ(this, text.Substring(0, 1)).Width;
            // With a zero break, a first character wider than a positive lineWidth still yields 1,
            // so at least one character is placed.
            return firstWidth > lineWidth && lineWidth > 0f ? 1 : breakIndex;
        }

        if (ContainsWideCharacters(text))
        {
            if (headLength <= 1 || breakIndex > 26)
            {
                SizeF textSize = measurer.ᜀ(this, text);
                SizeF precedingSize = measurer.ᜀ(this, precedingText);
                if (textSize.Width > availableWidth && textSize.Width > lineWidth)
                    return breakIndex;
                return precedingSize.Width > lineWidth ? breakIndex : -1;
            }

            for (int i = 0; i < words.Length; i++)
            {
                if (words[i].Length <= remaining)
                {
                    remaining -= words[i].Length;
                    continue;
                }
                float wordWidth = measurer.ᜀ(this, words[i]).Width;
                // In this path, the word is also moved when it is narrower than lineWidth, even if
                // it is wider than availableWidth.
                if (wordWidth <= availableWidth || wordWidth < lineWidth)
                    breakIndex -= remaining + 1;
                return breakIndex;
            }
            return breakIndex;
        }

        if (headLength <= 1)
        {
            SizeF textSize = measurer.ᜀ(this, text);
            SizeF precedingSize = measurer.ᜀ(this, precedingText);
            if (textSize.Width > availableWidth && textSize.Width > lineWidth)
                return breakIndex;
            return precedingSize.Width > lineWidth ? breakIndex : -1;
        }

        // This loop does not stop after a shift. Each later word longer than the same remaining
        // count, if it fits, shifts the break back again. The first word wider than availableWidth
        // ends the search.
        for (int i = 0; i < words.Length; i++)
        {
            if (words[i].Length <= remaining)
            {
                remaining -= words[i].Length;
                continue;
            }
            float wordWidth = measurer.ᜀ(this, words[i]).Width;
            if (wordWidth > availableWidth)
                return wordWidth > lineWidth ? breakIndex : -1;
            breakIndex -= remaining + 1;
        }
        return breakIndex;
    }

    private int AdjustBreakForPunctuation(string text, int index)
    {
        int result = index;
        // Any exception here is discarded, and the value result has reached is returned.
        try
        {
            char[] head = text.Substring(0, index).ToCharArray();
            char[] tail = text.Substring(index, text.Length - index).ToCharArray();
            int i = head.Length - 1;
            while (i < head.Length)
            {
                result = text.Length - 1;
                if (!char.IsPunctuation(head[i]) || !cp.ᜁ(head[i]))
                    break;
                result--;
                i--;
            }
            // Each leading tail character that is punctuation and passes cp.ᜀ pushes the result
            // one position later.
            for (int j = 0; j < tail.Length; j++)
            {
                if (!char.IsPunctuation(tail[j]) || !cp.ᜀ(tail[j]))
                    break;
                result++;
            }
        }
        catch (Exception)
        {
        }
        return result;
    }

    internal bool IsInTableCell(TextRange range)
    {
        // The owners are checked in a fixed order, and the first non-null one decides. With no
        // owner the answer is false.
        Paragraph ownerParagraph = range.Owner as Paragraph;
        if (ownerParagraph != null)
            return ownerParagraph.IsInCell;
        if (range.OwnerParagraph != null)
            return range.OwnerParagraph.IsInCell;
        if (range.OwnerEmptyParagraph != null)
            return range.OwnerEmptyParagraph.IsInCell;
        return false;
    }

    private bool ExceedsWidthAfterPrevious(TextRange range, SizeF size, float maxWidth)
    {
        TextRange previous = range.PreviousSibling as TextRange;
        if (previous == null)
            return false;
        sprᾭ layout = previous.ᜀ as sprᾭ;
        // The check applies only when the previous sibling's layout is an sprᾭ whose ᜆ() is 0.
        // Otherwise the answer is false.
        if (layout == null || layout.ᜆ() != 0)
            return false;
        return layout.ᜄ() + size.Width > maxWidth;
    }

    internal bool ContainsWideCharacters(string text)
    {
        char[] chars = text.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            // A code above 255 is outside the Latin-1 range. For example, 'é' (233) does not
            // count, while a CJK character does.
            if (chars[i] > 255)
                return true;
        }
        return false;
    }

    internal bool HasMultiByteCharacters(string text)
    {
        int length = text.Length;
        if (length == 0)
            return false;
        // Encoding.Default depends on the platform. Under UTF-8, "é" becomes 2 bytes, so the
        // counts differ. A code page that writes an unmappable character as one replacement byte
        // keeps the counts equal.
        int byteCount = Encoding.Default.GetBytes(text).Length;
        return length != byteCount;
    }

    internal bool ContainsFirstPatternCharacter(string text)
    {
        // A new Regex is built on every call. Each character is tested on its own, so the pattern
        // only ever sees one-character strings, and empty text gives false.
        Regex regex = new Regex(BookmarkStart.b("", 4));
        foreach (char ch in text.ToCharArray())
        {
            if (regex.IsMatch(ch.ToString()))
                return true;
        }
        return false;
    }

    internal bool ContainsSecondPatternCharacter(string text)
    {
        Regex regex = new Regex(BookmarkStart.b("", 18));
        foreach (char ch in text.ToCharArray())
        {
            if (regex.IsMatch(ch.ToString()))
                return true;
        }
        return false;
    }

    private int LengthToNextWord(string text, int start)
    {
        // -1 means start is at or past the end of text.
        int result = -1;
        if (text.Length - start <= 0)
            return result;
        for (int i = start; i < text.Length; i++)
        {
            if (i == text.Length - 1)
            {
                // Reaching the last character gives 1, not the distance from start.
                result = 1;
                break;
            }
            if (text[i] == ' ' && text[i + 1] != ' ')
            {
                // Counts up to and including the space before the next word. For "ab cd" with
                // start 0, the space at 2 gives 3.
                result = i - start + 1;
                break;
            }
        }
        return result;
    }
}
