/*
 * Static string helpers for comparing regions, ignoring case, comparing by culture, and inserting
 * or removing text with argument checks. MatchesIgnoreCase and StartsWithIgnoreCase share
 * CompareIgnoreCase and differ only in how many characters they compare.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Security.ObjectEncryption;

internal class StringUtils
{
  /// <summary>
  /// The private constructor means the class is used only through its static methods.
  /// </summary>
  private StringUtils() 
  {
  }
  /// <summary>
  /// Uses String.Compare on the two substrings of the given length with the current culture, so
  /// equality here is culture-aware rather than ordinal.
  /// </summary>
  public static bool RegionEquals(string strA, int indexA, string strB, int indexB, int length)
  {
      return String.Compare(strA, indexA, strB, indexB, length) == 0;
  }

  public static bool EqualsIgnoreCase(string strA, string strB)
  {
      // Culture-aware comparison with case ignored, and true only when the result is 0.
      return String.Compare(strA, strB, true) == 0;
  }

  public static bool MatchesIgnoreCase(string text, string value)
  {

    // Passing int.MaxValue means whole strings are compared, so strings of different lengths never
    // match.
    return CompareIgnoreCase(text, value, int.MaxValue);
  }

  public static bool StartsWithIgnoreCase(string text, string value)
  {

    // Limits both strings to value.Length. For example, "Hello" with "he" compares 2 characters
    // and matches, while "h" with "he" gives lengths 1 and 2 and fails.
    return CompareIgnoreCase(text, value, value.Length);
  }

  private static bool CompareIgnoreCase(string text, string value, int length)
  {
      // The same reference, including both null, counts as equal. Only one null counts as unequal.
      if (ReferenceEquals(text, value))
          return true;

      if (text == null || value == null)
          return false;

      int resultLength = Math.Min(text.Length, length);
      int matchLength = Math.Min(value.Length, length);

      // The two strings must have the same number of characters to compare, or the match fails
      // before any character is checked.
      if (resultLength != matchLength)
          return false;

      for (int resultIdx = 0, matchIdx = 0; resultIdx < resultLength && matchIdx < matchLength; resultIdx++, matchIdx++)
      {
          int resultChar = text[resultIdx];
          int matchChar = value[matchIdx];

          // When either character is above 0x7F, the two are compared as they are, then after
          // CharCase.ToUpperCase, then after lowering those upper-case forms. Only when all three
          // tests differ does the match fail.
          if ((resultChar | matchChar) > 0x7F)
          {
              if (resultChar == matchChar)
                  continue;

              resultChar = CharCase.ToUpperCase((char)resultChar);
              matchChar = CharCase.ToUpperCase((char)matchChar);
              if (resultChar == matchChar)
                  continue;

              resultChar = CharCase.ToLowerCase((char)resultChar);
              matchChar = CharCase.ToLowerCase((char)matchChar);
              if (resultChar != matchChar)
                  return false;
          }
          else
          {
              // For ASCII, the XOR with 0x20 turns only 'a'–'z' into upper case, for example 'a'
              // (0x61) becomes 'A' (0x41). Other characters must already be identical.
              if ('a' <= resultChar && resultChar <= 'z')
                  resultChar ^= 0x20;

              if ('a' <= matchChar && matchChar <= 'z')
                  matchChar ^= 0x20;

              if (resultChar != matchChar)
                  return false;
          }
      }

      return true;
  }

    /// <summary>
    /// Uses the current culture with StringSort, in which hyphens, apostrophes and other
    /// non-alphanumeric symbols sort before letters and digits.
    /// </summary>
    public static int CompareCulture(string strA, string strB)
    {
        System.Globalization.CompareInfo ascii = System.Globalization.CultureInfo.CurrentCulture.CompareInfo;
        return ascii.Compare(strA, strB, System.Globalization.CompareOptions.StringSort);
    }

    /// <summary>
    /// The index may equal text.Length, which appends value at the end. A null text or value and an
    /// index outside 0 to text.Length each throw before inserting.
    /// </summary>
    public static string InsertAt(string text, string value, int index)
    {
        if (null == text)
            throw new NullReferenceException(PdfNamedAction.DecryptString("System.ThrowHelper", 12));

        if (value == null)
            throw new NullReferenceException(PdfNamedAction.DecryptString("System.ThrowHelper", 12));

        if (index < 0 || index > text.Length)
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("System.ThrowHelper", 12));

        return text.Insert(index, value);
    }

    /// <summary>
    /// With text of length 5, start 5 and count 0 pass every check and return the text unchanged,
    /// while start 3 and count 3 fail the last check.
    /// </summary>
    public static string RemoveRange(string text, int startIndex, int count)
    {
        if (text == null)
            throw new NullReferenceException(PdfNamedAction.DecryptString("System.ThrowHelper", 7));

        if (startIndex < 0)
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("System.ThrowHelper", 7));

        if (startIndex > text.Length)
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("System.ThrowHelper", 7));

        if (count < 0)
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("System.ThrowHelper", 7));

        if (startIndex + count > text.Length)
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("System.ThrowHelper", 7));

        return text.Remove(startIndex, count);
    }
}
