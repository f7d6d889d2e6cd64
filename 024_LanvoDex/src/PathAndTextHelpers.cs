/*
 * Static helpers for PDF processing, with a private constructor so the class is never
 * instantiated. One group resolves file paths and turns a PdfObject into a PdfNumber or
 * DestinationName, following a PdfReference through oou. Another group handles text: it unescapes
 * '#'-prefixed hex bytes, reverses strings, runs regex checks and converts characters one by one.
 * DecodeHexUnits turns four-digit hex groups into characters and passes the result to
 * NormalizeDelimiters. That method reverses the text, restores the order of regex-matched runs and
 * swaps paired brackets and quotes.
 */
using LanvoDex;
using LanvoDex.Annotations;

internal class PathAndTextHelpers
{
  private const int HexUnitLength = 4;

  private PathAndTextHelpers()
  {
  }

  public static string ResolveExistingPath(string A_0)
  {
    if (A_0 == null)
      throw new System.ArgumentNullException(Pdf3DActivation.b("", 8));
    // GetFullPath resolves a relative path against the current directory before the existence
    // check, so the absolute form is what gets returned.
    string fullPath = System.IO.Path.GetFullPath(A_0);
    if (!System.IO.File.Exists(fullPath))
      throw new System.IO.FileNotFoundException(Pdf3DActivation.b("", 8));
    return fullPath;
  }

  public static PdfNumber CastToContentObject(PdfObject A_0)
  {
    // Anything that is neither a number nor a reference yields a zero number. A reference whose
    // target is not a PdfNumber gives null from the as-cast.
    PdfNumber number = new PdfNumber(0);
    if (A_0 is PdfNumber)
      number = A_0 as PdfNumber;
    else if (A_0 is PdfReference)
      number = (A_0 as PdfReference).oou() as PdfNumber;
    return number;
  }

  public static string UnescapeHexSequences(string A_0)
  {
    if (A_0 == null)
      return A_0;
    // Without that marker the string is returned as is, with no rebuilding.
    if (!A_0.Contains(Pdf3DActivation.b("", 17)))
      return A_0;
    string str = "";
    int index = 0;
    while (index < A_0.Length)
    {
      // 35 is '#'. The next two characters are read as a hex byte, so "#41" becomes 'A'. A byte
      // above 127, such as "#E9", keeps all three original characters. Fewer than two characters
      // after '#' make Substring throw, and non-hex characters make ToByte throw.
      if ((int) A_0[index] == 35)
      {
        byte num = System.Convert.ToByte(A_0.Substring(index + 1, 2), 16);
        if (num <= (byte) 127)
          str += ((char) num).ToString();
        else
          str += A_0.Substring(index, 3);
        index += 3;
      }
      else
      {
        str += A_0[index].ToString();
        ++index;
      }
    }
    return str;
  }

  public static DestinationName CastToElement(PdfObject A_0)
  {
    DestinationName destinationName = new DestinationName(string.Empty);
    if (A_0 is DestinationName)
      destinationName = A_0 as DestinationName;
    else if (A_0 is PdfReference)
      destinationName = (A_0 as PdfReference).oou() as DestinationName;
    return destinationName;
  }

  public static string ReverseString(string A_0)
  {
    if (A_0 == null)
      return (string) null;
    string str = "";
    // Characters are appended from last to first, so "abc" becomes "cba".
    for (int index = A_0.Length - 1; index >= 0; --index)
      str += ((object) A_0[index]).ToString();
    return str;
  }

  public static bool MatchesPattern(string A_0)
  {
    if (A_0 == null)
      return false;
    string pattern = Pdf3DActivation.b("", 15);
    if (System.Text.RegularExpressions.Regex.IsMatch(A_0, pattern))
      return true;
    return false;
  }

  public static string ConvertHebrew(string A_0)
  {
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
    // Each character is converted separately and the results are appended in input order.
    foreach (char ch in A_0)
      stringBuilder.Append(HebrewConvert.Instance.Convert(ch));
    return stringBuilder.ToString();
  }

  public static string NormalizeDelimiters(string A_0)
  {
    if (A_0 == null)
      return (string) null;
    string pattern = Pdf3DActivation.b("", 18);
    if (!System.Text.RegularExpressions.Regex.IsMatch(A_0, pattern))
      return A_0;
    // Reversing the whole text also reverses every matched run. Reversing each match back restores
    // its reading order. Replace acts on every equal occurrence, not just the match position.
    string str1 = ReverseString(A_0);
    System.Text.RegularExpressions.MatchCollection matchCollection = System.Text.RegularExpressions.Regex.Matches(str1, Pdf3DActivation.b("", 18));
    if (matchCollection != null && matchCollection.Count > 0)
    {
      foreach (System.Text.RegularExpressions.Match match in matchCollection)
      {
        string str2 = match.Value;
        str1 = str1.Replace(str2, ReverseString(str2));
      }
    }
    matchCollection = System.Text.RegularExpressions.Regex.Matches(str1, Pdf3DActivation.b("", 18));
    if (matchCollection != null && matchCollection.Count > 0)
    {
      foreach (System.Text.RegularExpressions.Match match in matchCollection)
      {
        string str2 = match.Value;
        str1 = str1.Replace(str2, ReverseString(str2));
      }
    }
    // Each paired character found swaps every occurrence in the string at once. Later iterations
    // therefore see already-swapped text: in "[a]", index 0 turns both brackets into ']', then
    // index 2 turns them both into '['.
    for (int index = 0; index < str1.Length; ++index)
    {
      char character = str1[index];
      if (character == '“')
        str1 = str1.Replace('“', '”');
      else if (character == '”')
        str1 = str1.Replace('”', '“');
      else if (character == '[')
        str1 = str1.Replace('[', ']');
      else if (character == ']')
        str1 = str1.Replace(']', '[');
      else if (character == '{')
        str1 = str1.Replace('{', '}');
      else if (character == '}')
        str1 = str1.Replace('}', '{');
      else if (character == '<')
        str1 = str1.Replace('<', '>');
      else if (character == '>')
        str1 = str1.Replace('>', '<');
    }
    return str1;
  }

  public static string DecodeHexUnits(string A_0)
  {
    // Up to four digits are parsed as one code, so "0041" gives 'A'. This short path skips
    // NormalizeDelimiters.
    if (A_0.Length <= HexUnitLength)
    {
      char ch = (char) long.Parse(A_0, System.Globalization.NumberStyles.HexNumber);
      return ch.ToString();
    }
    string oldValue = A_0.Replace(Pdf3DActivation.b("", 6), "");
    string str2 = "";
    // Integer division drops a trailing remainder, so ten digits give two characters. Values wider
    // than sixteen bits are truncated by the char cast.
    int num1 = oldValue.Length / HexUnitLength;
    int num2 = 0;
    while (num2 < num1)
    {
      char c = (char) long.Parse(oldValue.Substring(0, HexUnitLength), System.Globalization.NumberStyles.HexNumber);
      oldValue = oldValue.Substring(HexUnitLength);
      str2 += c.ToString();
      ++num2;
    }
    return NormalizeDelimiters(str2);
  }
}
