/*
 * Decides where a run of text should break to fit a line, plus helpers for character checks and
 * layout questions. FindFitLength finds how many characters fit the remaining width by measuring
 * longer and longer prefixes through the supplied ITextMeasurer. It then chooses between that
 * count, one more, a count pulled back to a word start, or -1. The choice depends on strictFit,
 * whether the text has characters above U+00FF, and headLength. The other methods test characters,
 * find spaces and punctuation break points, and read ownership or layout state from TextRange
 * objects.
 */
using System;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver : PageLayouter, IDisposable
{
  /// <summary>
  /// Returns a character count, or -1 in the branches where the next text, a head segment or an
  /// overflowing word is narrower than the full lineWidth.
  /// </summary>
  internal int FindFitLength(string text, ITextMeasurer measurer, string nextText, int headLength, int index, bool rescan, bool strictFit, double remainingWidth, float lineWidth)
  {
    // A caller-supplied index is reused as is unless rescan or strictFit asks for measuring again.
    if (index >= 0 && !rescan && !strictFit)
      return index;
    // Prefix i+1 is measured at each step, and index stops at the first prefix wider than
    // remainingWidth. For "abcd" at 5 units per character and remainingWidth 12, widths 5, 10 and
    // 15 give index 2. Empty text leaves the index that was passed in.
    for (int position = 0; position < text.Length; ++position)
    {
      float width = measurer.Measure(this, text.Substring(0, position + 1)).Width;
      if (width > remainingWidth)
      {
        index = position;
        break;
      }
      // If every prefix fits, index ends at Length-1, except that a one-character text gives 1.
      index = text.Length == 1 ? 1 : position;
    }
    // The word loops below subtract word lengths, not counting the separating spaces, from
    // remaining until a word is longer than what is left. Subtracting remaining+1 then moves index
    // back toward that word's start.
    string[] strArray = text.Split(' ');
    int remaining = index;
    if (strictFit)
    {
      if (this.ContainsWideChar(text))
      {
        // Past index 26, or with no head longer than one character, whole-text and next-text
        // widths decide instead of words.
        if (headLength <= 1 || index > 26)
        {
          float nextWidth = measurer.Measure(this, nextText).Width;
          float textWidth = measurer.Measure(this, text).Width;
          float partWidth = measurer.Measure(this, text.Substring(0, index == 0 ? index + 1 : index)).Width;
          // The next text fits on a fresh line, so -1 is returned.
          if (nextWidth < lineWidth)
            return -1;
          if (textWidth > lineWidth && partWidth < remainingWidth)
            return index;
          // The extra character is taken when the prefix already fills a line or the whole text
          // fits the remaining space.
          if (partWidth >= lineWidth || textWidth <= remainingWidth)
            return index + 1;
          return lineWidth >= textWidth ? -1 : index;
        }
        for (int wordIndex = 0; wordIndex < strArray.Length; ++wordIndex)
        {
          if (strArray[wordIndex].Length <= remaining)
          {
            remaining -= strArray[wordIndex].Length;
            continue;
          }
          float wordWidth = measurer.Measure(this, strArray[wordIndex]).Width;
          if (wordWidth <= remainingWidth)
            return index - (remaining + 1);
          if (wordIndex == 0 && wordWidth < lineWidth)
            return -1;
          return index;
        }
        return index;
      }
      // A tolerance of 0.5 is used here, so -1 comes back only when the next text is more than
      // half a unit narrower than the line.
      if (headLength <= 1)
      {
        float textWidth = measurer.Measure(this, text).Width;
        float nextWidth = measurer.Measure(this, nextText).Width;
        float partWidth = measurer.Measure(this, text.Substring(0, index == 0 ? index + 1 : index)).Width;
        if (lineWidth - nextWidth > 0.5f)
          return -1;
        if (textWidth > lineWidth && partWidth < remainingWidth)
          return index;
        if (partWidth >= lineWidth || textWidth <= remainingWidth)
          return index + 1;
        return lineWidth >= textWidth ? -1 : index;
      }
      // headLength must not exceed text.Length, or Substring throws.
      float headWidth = measurer.Measure(this, text.Substring(0, headLength)).Width;
      if (headWidth < remainingWidth)
      {
        for (int wordIndex = 0; wordIndex < strArray.Length; ++wordIndex)
        {
          if (strArray[wordIndex].Length <= remaining)
          {
            remaining -= strArray[wordIndex].Length;
            continue;
          }
          if (measurer.Measure(this, strArray[wordIndex]).Width <= remainingWidth)
            index -= remaining + 1;
          return index;
        }
        return index;
      }
      // The head overflows the remaining space but would fit a full line.
      if (headWidth < lineWidth)
        return -1;
      if (index != 0 || string.IsNullOrEmpty(text))
        return index;
      // A first character wider than a positive line width returns 1, so one character is taken
      // rather than none.
      float firstWidth = measurer.Measure(this, text.Substring(0, 1)).Width;
      if (firstWidth > lineWidth && lineWidth > 0f)
        return 1;
      return index;
    }
    // Non-strict path, where width comparisons are plain with no extra character added.
    if (this.ContainsWideChar(text))
    {
      if (headLength <= 1 || index > 26)
      {
        SizeF textSize = measurer.Measure(this, text);
        SizeF nextSize = measurer.Measure(this, nextText);
        if (textSize.Width > remainingWidth && textSize.Width > lineWidth)
          return index;
        return nextSize.Width > lineWidth ? index : -1;
      }
      for (int wordIndex = 0; wordIndex < strArray.Length; ++wordIndex)
      {
        if (strArray[wordIndex].Length <= remaining)
        {
          remaining -= strArray[wordIndex].Length;
          continue;
        }
        float wordWidth = measurer.Measure(this, strArray[wordIndex]).Width;
        // Backs off to the word start when the word fits either the remaining space or a full
        // line.
        if (wordWidth <= remainingWidth || wordWidth < lineWidth)
          index -= remaining + 1;
        return index;
      }
      return index;
    }
    if (headLength <= 1)
    {
      SizeF textSize = measurer.Measure(this, text);
      SizeF nextSize = measurer.Measure(this, nextText);
      if (textSize.Width > remainingWidth && textSize.Width > lineWidth)
        return index;
      return nextSize.Width > lineWidth ? index : -1;
    }
    // This loop keeps going after backing off, so index can shrink once per fitting word. It
    // returns -1 at the first overflowing word that is no wider than a line.
    for (int wordIndex = 0; wordIndex < strArray.Length; ++wordIndex)
    {
      if (strArray[wordIndex].Length <= remaining)
      {
        remaining -= strArray[wordIndex].Length;
        continue;
      }
      SizeF wordSize = measurer.Measure(this, strArray[wordIndex]);
      if (wordSize.Width <= remainingWidth)
      {
        index -= remaining + 1;
        continue;
      }
      return wordSize.Width > lineWidth ? index : -1;
    }
    return index;
  }

  /// <summary>
  /// Shifts a break past punctuation covered by CharClassifier's no-end and no-start rules. Any
  /// exception is swallowed and the current result returned, so a position beyond the text comes
  /// back unchanged.
  /// </summary>
  private int SplitAtWordBoundary(string text, int position)
  {
    int result = position;
    try
    {
      string str = text.Substring(0, position);
      char[] charArray1 = str.ToCharArray();
      char[] charArray2 = text.Substring(position, text.Length - position).ToCharArray();
      int index1 = charArray1.Length - 1;
      while (index1 < charArray1.Length)
      {
        result = text.Length - 1;
        if (!char.IsPunctuation(charArray1[index1]) || !CharClassifier.CannotEndLine(charArray1[index1]))
          break;
        --index1;
      }
      int index2 = 0;
      while (index2 < charArray2.Length)
      {
        // Each following punctuation character that cannot start a line adds one to the result,
        // keeping it with the preceding text.
        if (!char.IsPunctuation(charArray2[index2]) || !CharClassifier.CannotStartLine(charArray2[index2]))
          break;
        ++result;
        ++index2;
      }
    }
    catch (Exception)
    {
    }
    return result;
  }

  /// <summary>
  /// Checks Owner when it is a Paragraph, then OwnerParagraph, then OwnerEmptyParagraph. It is
  /// false when none apply.
  /// </summary>
  internal bool IsInTableCell(TextRange range)
  {
    if (range.Owner is Paragraph)
      return (range.Owner as Paragraph).IsInCell;
    if (range.OwnerParagraph == null)
    {
      if (range.OwnerEmptyParagraph != null)
        return range.OwnerEmptyParagraph.IsInCell;
      return false;
    }
    return range.OwnerParagraph.IsInCell;
  }

  /// <summary>
  /// True only when the previous sibling is a TextRange whose FrameLayoutContext has mode 0 and
  /// whose used width plus this size exceeds maxWidth.
  /// </summary>
  private bool ExceedsWidthAfterPrevious(TextRange range, SizeF size, float maxWidth)
  {
    TextRange previous = range.PreviousSibling as TextRange;
    if (previous == null)
      return false;
    FrameLayoutContext context = previous.LayoutInfo as FrameLayoutContext;
    if (context == null || (int) context.GetLayoutMode() != 0)
      return false;
    return context.GetUsedWidth() + size.Width > maxWidth;
  }

  /// <summary>
  /// True on the first character above 255, i.e. outside U+0000 to U+00FF. Empty text is false.
  /// </summary>
  internal bool ContainsWideChar(string text)
  {
    char[] charArray = text.ToCharArray();
    for (int index = 0; index < charArray.Length; ++index)
    {
      if (charArray[index] > byte.MaxValue)
        return true;
    }
    return false;
  }

  /// <summary>
  /// Compares the byte count under the platform's Encoding.Default with the character count. Empty
  /// text is false.
  /// </summary>
  internal bool IsMultiByteString(string text)
  {
    if (text.Length > 0)
    {
      if (Encoding.Default.GetBytes(text).Length != text.Length)
        return true;
    }
    return false;
  }

  /// <summary>
  /// Each character is tested on its own against a pattern built from BookmarkStart.DecryptString,
  /// and the first match returns true.
  /// </summary>
  internal bool HasRegexCharMatch(string text)
  {
    char[] chArray = text.ToCharArray();
    Regex regex = new Regex(BookmarkStart.DecryptString(new byte[25]
    {
      (byte) 122,
      (byte) 127,
      (byte) 127,
      (byte) 117,
      (byte) 117,
      (byte) 113,
      (byte) 127,
      (byte) 124,
      (byte) 113,
      (byte) 125,
      (byte) 136,
      (byte) 117,
      (byte) 119,
      (byte) 127,
      (byte) 127,
      (byte) 117,
      (byte) 135,
      (byte) 134,
      (byte) 113,
      (byte) 124,
      (byte) 134,
      (byte) 114,
      (byte) 125,
      (byte) 120,
      (byte) 248
    }));
    foreach (char c in chArray)
    {
      if (regex.IsMatch(c.ToString()))
        return true;
    }
    return false;
  }

  /// <summary>
  /// Same per-character test as HasRegexCharMatch, with a pattern from a different byte table.
  /// </summary>
  internal bool HasRegexCharHit(string text)
  {
    char[] chArray = text.ToCharArray();
    Regex regex = new Regex(BookmarkStart.DecryptString(new byte[25]
    {
      (byte) 120,
      (byte) 125,
      (byte) 125,
      (byte) 115,
      (byte) 115,
      (byte) 111,
      (byte) 125,
      (byte) 122,
      (byte) 111,
      (byte) 123,
      (byte) 134,
      (byte) 115,
      (byte) 117,
      (byte) 125,
      (byte) 125,
      (byte) 115,
      (byte) 133,
      (byte) 132,
      (byte) 111,
      (byte) 122,
      (byte) 132,
      (byte) 112,
      (byte) 123,
      (byte) 118,
      (byte) 246
    }));
    foreach (char c in chArray)
    {
      if (regex.IsMatch(c.ToString()))
        return true;
    }
    return false;
  }

  /// <summary>
  /// Returns the length from start through the first space that is followed by a non-space. For "ab
  /// cd" from 0 that is 3. It returns -1 when start is at or past the end, and 1 when the scan
  /// reaches the last character.
  /// </summary>
  private int FindWordBreakIndex(string text, int start)
  {
    int num1 = -1;
    int length = text.Length - start;
    if (length > 0)
    {
      int num3 = text.Length;
      int num4 = start;
      while (num4 < num3)
      {
        if (num4 == num3 - 1)
          return 1;
        if (text[num4] == ' ' && text[num4 + 1] != ' ')
          return num4 - start + 1;
        ++num4;
      }
    }
    return num1;
  }
}
