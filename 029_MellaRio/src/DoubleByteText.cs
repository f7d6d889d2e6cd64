/*
 * Provides text functions that measure strings in bytes, where any character above 127 counts as
 * two bytes and every other character counts as one. MidBytes is the slicer that LeftBytes,
 * RightBytes and ReplaceBytes build on. SearchTextWildcard and FindTextExact locate a pattern with
 * a prefix-table scan and report the match as a 1-based byte position. MatchPosition chooses
 * between these searches and plain IndexOf, and MapTable applies it to every cell of a table. Bad
 * input returns ErrorValue2.Value instead of throwing.
 */
using System;
using System.Text;

internal class DoubleByteText
{
  /// <summary>
  /// Drops leading and trailing spaces and turns each inner run of spaces into one space, so "  a
  /// b  " becomes "a b". Only the space character counts; tabs and other whitespace are copied
  /// unchanged.
  /// </summary>
  internal static string CollapseWhitespace(string text)
  {
    StringBuilder builder = new StringBuilder(text.Length);
    char[] chars = text.ToCharArray();
    int runStart = 0;
    for (int index = 0; index < chars.Length; index++)
    {
      if (chars[index] != ' ')
      {
        builder.Append(chars[index]);
        continue;
      }
      runStart = index;
      index++;
      while (index < chars.Length && chars[index] == ' ')
        index++;
      // A run that reaches the end of the text adds nothing, and a run starting at index 0 adds no
      // space, which is how the outer spaces disappear.
      if (index < chars.Length)
      {
        if (runStart != 0)
          builder.Append(' ');
        builder.Append(chars[index]);
      }
    }
    return builder.ToString();
  }

  internal static int CharByteWidth(char value)
  {
    if (value > 127)
      return 2;
    return 1;
  }

  internal static int ByteLength(string text)
  {
    char[] chars = text.ToCharArray();
    int length = 0;
    for (int index = 0; index < chars.Length; index++)
      length += CharByteWidth(chars[index]);
    return length;
  }

  /// <summary>
  /// Start is a 1-based byte position and length is a byte count. A double-byte character cut in
  /// half by either end is replaced by a space.
  /// </summary>
  internal static object MidBytes(string text, int start, int length)
  {
    if (start < 1)
      return ErrorValue2.Value;
    if (length < 0)
      return ErrorValue2.Value;
    StringBuilder builder = new StringBuilder(length);
    char[] chars = text.ToCharArray();
    int bytes = 0;
    // Start is now a zero-based byte offset, and characters whose last byte falls at or before it
    // are skipped.
    start--;
    for (int index = 0; index < chars.Length; index++)
    {
      int width = CharByteWidth(chars[index]);
      bytes += width;
      if (bytes <= start)
        continue;
      if (length == 0)
        return builder.ToString();
      if (width != 2)
      {
        builder.Append(chars[index]);
        length--;
      }
      else if (bytes - start == 1)
      {
        builder.Append(' ');
        length--;
      }
      else if (length == 1)
      {
        builder.Append(' ');
        return builder.ToString();
      }
      else
      {
        builder.Append(chars[index]);
        length -= 2;
      }
      if (length <= 0)
        return builder.ToString();
      for (index++; index < chars.Length; index++)
      {
        length -= CharByteWidth(chars[index]);
        if (length == 0)
        {
          builder.Append(chars[index]);
          return builder.ToString();
        }
        // A double-byte character that overruns the last remaining byte becomes a space.
        if (length < 0)
        {
          builder.Append(' ');
          return builder.ToString();
        }
        builder.Append(chars[index]);
      }
    }
    // Nothing was collected, for example when start lies past the end of the text.
    if (builder.Length != 0)
      return builder.ToString();
    return ErrorValue2.Value;
  }

  internal static object LeftBytes(string text, int count)
  {
    return MidBytes(text, 1, count);
  }

  internal static object LeftByte(string text)
  {
    return LeftBytes(text, 1);
  }

  /// <summary>
  /// A count larger than the byte length returns the whole text. Otherwise, for a byte length of 5
  /// and count 2, the slice starts at byte 4.
  /// </summary>
  internal static object RightBytes(string text, int count)
  {
    int length = ByteLength(text);
    if (length - count < 0)
      return MidBytes(text, 1, length);
    return MidBytes(text, length - count + 1, count);
  }

  internal static object RightByte(string text)
  {
    return RightBytes(text, 1);
  }

  /// <summary>
  /// Columns come from the first row. Null rows stay null in the result, null cells give 1 like an
  /// empty find text, and error cells pass through. Each other cell's text is uppercased and used
  /// as the find text.
  /// </summary>
  internal static object MapTable(object[][] table, string withinText, object startNum, bool isSearch, WorkbookOptions2 options)
  {
    object[][] result = new object[table.Length][];
    int columns = table[0].Length;
    for (int row = 0; row < table.Length; row++)
    {
      object[] cells = table[row];
      if (cells == null)
        continue;
      result[row] = new object[cells.Length];
      for (int column = 0; column < columns; column++)
      {
        object cell = cells[column];
        if (cell == null)
          result[row][column] = 1;
        else if (cell is ErrorValue2)
          result[row][column] = cell;
        else
          result[row][column] = MatchPosition(cell.ToString().ToUpper(), withinText, startNum, isSearch, options);
      }
    }
    return result;
  }

  /// <summary>
  /// An empty find text gives 1 and an empty within text gives an error. Without startNum, the
  /// search path starts at 1 and the find path uses IndexOf on the whole text.
  /// </summary>
  internal static object MatchPosition(string findText, string withinText, object startNum, bool isSearch, WorkbookOptions2 options)
  {
    if (findText == "")
      return 1;
    if (withinText == "")
      return ErrorValue2.Value;
    if (startNum == null)
    {
      if (isSearch)
        return FormulaHelper.ParseNumericText(SearchText(findText, withinText), false);
      int found = withinText.IndexOf(findText);
      if (found == -1)
        return ErrorValue2.Value;
      found++;
      return (double)found;
    }
    startNum = FormulaHelper.ParseNumericText(startNum, options.IsReadOnly());
    if (startNum is ErrorValue2)
      return startNum;
    int startIndex = (int)ValueConverter.ToDouble(startNum) - 1;
    if (isSearch)
      return SearchTextWildcard(findText, withinText, startIndex + 1);
    // The find path returns a 1-based character position, while the search path returns a byte
    // position.
    if (startIndex < 0 || startIndex >= withinText.Length)
      return ErrorValue2.Value;
    int position = withinText.IndexOf(findText, startIndex);
    if (position == -1)
      return ErrorValue2.Value;
    position++;
    return (double)position;
  }

  internal static object SearchText(string findText, string withinText)
  {
    return SearchTextWildcard(findText, withinText, 1);
  }

  /// <summary>
  /// Matching ignores case because both strings are uppercased. A '?' in the pattern matches any
  /// single character. startNum is a 1-based character index.
  /// </summary>
  internal static object SearchTextWildcard(string findText, string withinText, int startNum)
  {
    string pattern = findText.ToUpper();
    string text = withinText.ToUpper();
    int textLength = text.Length;
    int patternLength = pattern.Length;
    if (startNum - 1 + patternLength > textLength)
      return ErrorValue2.Value;
    if (startNum <= 0)
      return ErrorValue2.Value;
    if (patternLength == 0)
      return (double)startNum;
    // The prefix table fills next[1..n-1] because patternLength is cut by one during the build. It
    // is restored on the next line so the scan uses the full length.
    int[] next = new int[patternLength];
    patternLength--;
    int current = 0;
    int prefix = -1;
    next[0] = -1;
    while (current < patternLength)
    {
      if (prefix == -1 || pattern[prefix] == '?' || pattern[current] == pattern[prefix])
      {
        current++;
        prefix++;
        next[current] = prefix;
      }
      else
      {
        prefix = next[prefix];
      }
    }
    patternLength++;
    int textIndex = startNum - 1;
    int patternIndex = 0;
    while (textIndex < textLength && patternIndex < patternLength)
    {
      // When patternIndex is -1, no prefix is matched, so the text advances and the pattern
      // restarts at 0.
      if (patternIndex == -1 || pattern[patternIndex] == '?' || text[textIndex] == pattern[patternIndex])
      {
        textIndex++;
        patternIndex++;
      }
      else
      {
        patternIndex = next[patternIndex];
      }
    }
    if (patternIndex < patternLength)
      return ErrorValue2.Value;
    // If "C?" is found in "abcd", textIndex ends at 4, so position = 4 - 2 + 1 = 3. The characters
    // before it are then converted to bytes: "ab" gives 2 bytes + 1 = 3.
    int position = textIndex - patternLength + 1;
    int result = ByteLength(withinText.Substring(0, position - 1)) + 1;
    return (double)result;
  }

  internal static object FindText(string findText, string withinText)
  {
    return FindTextExact(findText, withinText, 1);
  }

  /// <summary>
  /// Works like SearchTextWildcard but compares case-sensitively with no wildcard. It also rejects
  /// a startNum beyond the text length.
  /// </summary>
  internal static object FindTextExact(string findText, string withinText, int startNum)
  {
    int textLength = withinText.Length;
    int patternLength = findText.Length;
    if (startNum - 1 + patternLength > textLength)
      return ErrorValue2.Value;
    if (startNum <= 0)
      return ErrorValue2.Value;
    if (startNum > textLength)
      return ErrorValue2.Value;
    if (patternLength == 0)
      return (double)startNum;
    int[] next = new int[patternLength];
    patternLength--;
    int current = 0;
    int prefix = -1;
    next[0] = -1;
    while (current < patternLength)
    {
      if (prefix == -1 || findText[current] == findText[prefix])
      {
        current++;
        prefix++;
        next[current] = prefix;
      }
      else
      {
        prefix = next[prefix];
      }
    }
    patternLength++;
    int textIndex = startNum - 1;
    int patternIndex = 0;
    while (textIndex < textLength && patternIndex < patternLength)
    {
      if (patternIndex == -1 || withinText[textIndex] == findText[patternIndex])
      {
        textIndex++;
        patternIndex++;
      }
      else
      {
        patternIndex = next[patternIndex];
      }
    }
    if (patternIndex < patternLength)
      return ErrorValue2.Value;
    int position = textIndex - patternLength + 1;
    int result = ByteLength(withinText.Substring(0, position - 1)) + 1;
    return (double)result;
  }

  /// <summary>
  /// Uses MidBytes to take the byte slice given by start and length, and returns the error
  /// unchanged if MidBytes fails.
  /// </summary>
  internal static object ReplaceBytes(string text, int start, int length, string newText)
  {
    object value = MidBytes(text, start, length);
    if (value.Equals(ErrorValue2.Value))
      return ErrorValue2.Value;
    string oldText = (string)value;
    return text.Replace(oldText, newText);
  }
}
