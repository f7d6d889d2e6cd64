/*
 * Converts between Unicode code points and UTF-16 strings: code points below 65536 are one char,
 * while supplementary ones up to 1114111 are split into a high and low surrogate by
 * CodePointToString and joined again by ToCodePoint. The array helpers call CodePointToString on
 * each element, so any invalid element throws. StringToCodePoints collects the values that
 * CodePointSequence yields.
 */
using System;
using System.Text;

#nullable disable
namespace WelriTec;

internal class CodePointConverter
{
  private const int HighSurrogateStart = 55296;
  private const int HighSurrogateEnd = 56319;
  private const int LowSurrogateStart = 56320;
  private const int LowSurrogateEnd = 57343;
  private const int SupplementaryStart = 65536;
  private const int MaxCodePoint = 1114111;

  public static string CodePointToString(int codePoint)
  {
    if (!CodePointConverter.IsValidCodePoint(codePoint))
      throw new ArgumentOutOfRangeException(nameof (codePoint));
    if (!CodePointConverter.IsSupplementary(codePoint))
      return new string((char) codePoint, 1);
    // The code point minus 65536 is a 20-bit offset, and its top and bottom 10 bits pick the two
    // halves: 128512 gives offset 62976, 62976/1024 = 61 so high is 55357, and remainder 512 makes
    // low 56832.
    char ch1 = (char) ((codePoint - 65536) / 1024 + 55296);
    char ch2 = (char) ((codePoint - 65536) % 1024 + 56320);
    char[] chArray = new char[2]{ ch1, ch2 };
    return new string(chArray);
  }

  public static int ToCodePoint(char high, char low)
  {
    if (!CodePointConverter.IsHighSurrogate(high))
      throw new ArgumentOutOfRangeException(nameof (high));
    if (!CodePointConverter.IsLowSurrogate(low))
      throw new ArgumentOutOfRangeException(nameof (low));
    // Inverse of the split in CodePointToString: 55357 and 56832 give 61*1024 + 512 + 65536 =
    // 128512.
    return ((int) high - 55296) * 1024 + ((int) low - 56320) + 65536;
  }

  public static int CodePointAt(string text, int index)
  {
    if (text == null)
      throw new ArgumentNullException(nameof (text));
    if (index < 0 || index >= text.Length)
      throw new ArgumentOutOfRangeException(nameof (index));
    if (!CodePointConverter.IsSurrogate(text[index]))
      return (int) text[index];
    // A surrogate is accepted only as the high half of a complete pair; a lone low surrogate, or a
    // high one that is last or not followed by a low one, throws ArgumentException.
    return CodePointConverter.IsHighSurrogate(text[index]) && index < text.Length - 1 && CodePointConverter.IsLowSurrogate(text[index + 1]) ? CodePointConverter.ToCodePoint(text[index], text[index + 1]) : throw new ArgumentException(nameof (text));
  }

  public static bool IsSurrogatePairAt(string text, int index)
  {
    if (text == null)
      throw new ArgumentNullException(nameof (text));
    if (index < 0 || index >= text.Length)
      throw new ArgumentOutOfRangeException(nameof (index));
    // Unlike CodePointAt, a malformed pair yields false instead of throwing, and the last index is
    // false because there is no room for a low half.
    return index != text.Length - 1 && CodePointConverter.IsHighSurrogate(text[index]) && CodePointConverter.IsLowSurrogate(text[index + 1]);
  }

  /// <summary>
  /// Excludes negatives, the surrogate range 55296 to 57343 and anything above 1114111, so
  /// CodePointToString never emits a lone surrogate.
  /// </summary>
  public static bool IsValidCodePoint(int codePoint) => codePoint >= 0 && (codePoint < 55296 || codePoint > 57343 && codePoint <= 1114111);

  public static bool IsSupplementary(int codePoint) => codePoint >= 65536 && codePoint <= 1114111;

  public static bool IsSurrogate(char ch) => CodePointConverter.IsHighSurrogate(ch) || CodePointConverter.IsLowSurrogate(ch);

  public static bool IsHighSurrogate(char ch) => ch >= '\uD800' && ch <= '\uDBFF';

  public static bool IsLowSurrogate(char ch) => ch >= '\uDC00' && ch <= '\uDFFF';

  public static string CodePointsToString(int[] codePoints)
  {
    if (codePoints == null)
      return "";
    if (codePoints.Length == 0)
      return "";
    StringBuilder stringBuilder = new StringBuilder();
    foreach (int num in codePoints)
      stringBuilder.Append(CodePointConverter.CodePointToString(num));
    return stringBuilder.ToString();
  }

  public static string CodePointsToStringRange(int[] codePoints, int start, int end)
  {
    if (codePoints == null)
      return "";
    if (codePoints.Length == 0)
      return "";
    // start must index an element, so an empty range with start equal to the length still throws;
    // end is exclusive and may equal the length.
    if (start < 0 || start >= codePoints.Length)
      throw new ArgumentOutOfRangeException(nameof (start));
    if (end < start || end > codePoints.Length)
      throw new ArgumentOutOfRangeException(nameof (end));
    StringBuilder stringBuilder = new StringBuilder();
    for (int index = start; index < end; ++index)
      stringBuilder.Append(CodePointConverter.CodePointToString(codePoints[index]));
    return stringBuilder.ToString();
  }

  public static int[] StringToCodePoints(string text)
  {
    // Text rejected by NameValidator.IsNotEmpty yields an empty array, not null.
    if (!NameValidator.IsNotEmpty(text))
      return new int[0];
    IntCollector collector = new IntCollector();
    foreach (int num in new CodePointSequence(text))
      collector.Add(num);
    return collector.ToArray();
  }
}
