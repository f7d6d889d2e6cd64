/*
 * Reads a string piece by piece through a single cursor, position, which starts at 0 and which
 * every Read method moves forward. Lines, words, single characters and runs up to a stop character
 * can each be taken from the cursor, and PeekLine and PeekWord save the cursor, read, and then put
 * it back. ReadWord sorts each character with GetSeparatorKind to decide where a word ends. Static
 * helpers count characters, measure leading or trailing spaces and tabs, and test strings against
 * a regex built in the static constructor.
 */
using System;
using System.Text;
using System.Globalization;
using System.Text.RegularExpressions;
using LanvoDex.Graphics;
using LanvoDex.Actions;

internal class TextScanner
{
  public const char SpaceChar = ' ';
  public const char TabChar = '\t';
  private const RegexOptions PatternOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled;
  private const string WhitespacePattern = "^[ \\t]+$";
  public static readonly char[] WhitespaceChars;
  private static Regex whitespaceRegex;
  private string text;
  /// <summary>
  /// Index of the next unread character, from 0 up to text.Length; IsAtEnd is true only when it
  /// equals the length exactly.
  /// </summary>
  private int position;

  public TextScanner(string text)
  {
    if (text == null)
    {
      throw new ArgumentNullException(PdfNamedAction.b("", 8));
    }

    this.text = text;
  }

  public bool IsAtEnd()
  {
    return this.position == this.text.Length;
  }

  public int GetLength()
  {
    return this.text.Length;
  }

  public int GetPosition()
  {
    return this.position;
  }

  /// <summary>
  /// Stores the value as given, with no check, so callers keep it within 0 to the text length;
  /// PeekLine and PeekWord use it to restore a saved cursor.
  /// </summary>
  public void SetPosition(int value)
  {
    this.position = value;
  }

  public static int CountChar(string value, char ch)
  {
    if (value == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 16));
    int num1 = 0;
    int num2 = value.IndexOf(ch, 0);
    // The search restarts one past each match, and the loop stops once that reaches the end; for
    // example, "a,b," with ',' matches at 1 and 3, then reaches 4, the length, and returns 2.
    for (; num2 != -1; num2 = value.IndexOf(ch, num2))
    {
      ++num1; ++num2;
      if (num2 == value.Length)
        break;
    }
    return num1;
  }

  public static int CountCharsIn(string value, char[] chars)
  {
    if (value == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 13));
    if (chars == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 13));
    int num1 = 0;
    int num2 = 0;
    int length = value.Length;
    for (; num2 < length; ++num2)
    {
      char ch = value[num2];
      if (TextScanner.ContainsChar(chars, ch))
        ++num1;
    }
    return num1;
  }

  public string ReadLine()
  {
    int num = this.position;
    for (; num < this.GetLength(); ++num)
    {
      char ch = this.text[num];
      // A line ends at CR, at LF or at a CR LF pair, and the break itself is never part of the
      // result; for example, "ab\r\ncd" gives "ab" and leaves the cursor at 4, on 'c'.
      if (ch == '\n' || ch == '\r')
      {
        string str = this.text.Substring(this.position, num - this.position);
        this.position = num + 1;
        if (ch == '\r' && this.position < this.GetLength() && this.text[this.position] == '\n')
          ++this.position;
        return str;
      }
    }
    // The last line may have no break; null is returned only when no characters remain.
    if (num <= this.position)
      return null;
    string str1 = this.text.Substring(this.position, num - this.position);
    this.position = num;
    return str1;
  }

  public string PeekLine()
  {
    int index = this.position;
    string str = this.ReadLine();
    this.position = index;
    return str;
  }

  public string ReadWord()
  {
    int index = this.position;
    bool inQuote = false;
    for (; index < this.GetLength(); ++index)
    {
      char ch = this.text[index];
      // A line break ends the token without being returned, so a token that starts on a break
      // comes back as an empty string.
      if (ch == '\n' || ch == '\r')
      {
        string line = this.text.Substring(this.position, index - this.position);
        this.position = index + 1;
        if (ch == '\r' && this.position < this.GetLength() && this.text[this.position] == '\n')
          ++this.position;
        return line;
      }
      if (ch == ' ' || ch == '\t')
      {
        // A space or tab at the token's start is returned alone as a one-character token; later in
        // a token it ends the word before it and stays unread.
        if (index == this.position)
          ++index;
        string blank = this.text.Substring(this.position, index - this.position);
        this.position = index;
        return blank;
      }
      Separator kind = TextScanner.GetSeparatorKind(ch);
      // A punctuation or other separator character stays in the token; "ab, c" yields "ab,", then
      // " ", then "c".
      if (kind == Separator.Separator)
      {
        ++index;
        string word = this.text.Substring(this.position, index - this.position);
        this.position = index;
        return word;
      }
      if (kind == Separator.InitialQuotePunctuation)
      {
        // An opening quote or bracket at the token's start sets inQuote and stays in the token;
        // later in a token it ends the word before it unless inQuote is still set.
        if (index <= this.position)
        {
          inQuote = true;
        }
        else if (!inQuote)
        {
          string word = this.text.Substring(this.position, index - this.position);
          this.position = index;
          return word;
        }
        continue;
      }
      // A letter or digit at U+0800 or above ends any plain word before it and is then returned
      // alone, together with one separator that directly follows it.
      if (kind == Separator.G7FFLetter)
      {
        if (index > this.position && !inQuote)
        {
          string word = this.text.Substring(this.position, index - this.position);
          this.position = index;
          return word;
        }
        int next = index + 1;
        if (next < this.GetLength() && TextScanner.GetSeparatorKind(this.text[next]) == Separator.Separator)
          ++index;
        ++index;
        string letter = this.text.Substring(this.position, index - this.position);
        this.position = index;
        return letter;
      }
      // Any other character, such as a lower letter or a currency sign, clears inQuote, so the
      // quote rule only covers the characters right after the quote.
      inQuote = false;
    }
    if (index <= this.position)
      return null;
    string rest = this.text.Substring(this.position, index - this.position);
    this.position = index;
    return rest;
  }

  public string PeekWord()
  {
    int index = this.position;
    string str = this.ReadWord();
    this.position = index;
    return str;
  }

  public char ReadChar()
  {
    char ch;
    if (!this.IsAtEnd())
    {
      ch = this.text[this.position];
      ++this.position;
    }
    else
    {
      // char.MinValue stands for the end of text, so a real NUL in the text looks the same to the
      // caller.
      ch = char.MinValue;
    }
    return ch;
  }

  public string ReadChars(int count)
  {
    int num = 0;
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
    // Stops early at the end of text, so the result can be shorter than count; a count of zero or
    // less gives an empty string.
    for (; !this.IsAtEnd() && num < count; ++num)
    {
      char ch = this.ReadChar();
      stringBuilder.Append(ch);
    }
    return stringBuilder.ToString();
  }

  public string ReadUntil(char stop, bool includeStop)
  {
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
    while (!this.IsAtEnd())
    {
      char ch = this.PeekChar();
      if (ch == stop)
      {
        // Without includeStop the stop character stays unread, and the next read starts at it; if
        // no stop is found, everything up to the end is returned.
        if (includeStop)
        {
          this.ReadChar();
          stringBuilder.Append(ch);
        }
        break;
      }
      stringBuilder.Append(ch);
      this.ReadChar();
    }
    return stringBuilder.ToString();
  }

  public char PeekChar()
  {
    char ch;
    if (!this.IsAtEnd())
    {
      ch = this.text[this.position];
    }
    else
    {
      ch = char.MinValue;
    }
    return ch;
  }

  public void Close()
  {
    // The Read and Peek methods all dereference text, so the scanner can't be used after this.
    this.text = null;
  }

  public string ReadRemainder()
  {
    string result;
    // At position 0 the whole string is returned as it is, with no Substring call; in both cases
    // the cursor moves to the end.
    if (this.position == 0)
    {
      result = this.text;
    }
    else
    {
      result = this.text.Substring(this.position, this.GetLength() - this.position);
    }
    this.position = this.GetLength();
    return result;
  }

  internal static Separator GetSeparatorKind(char ch)
  {
    UnicodeCategory unicodeCategory = char.GetUnicodeCategory(ch);
    bool isLetterOrDigit = char.IsLetterOrDigit(ch);
    if (isLetterOrDigit)
    {
      // Letters and digits below U+0800 fall through to None, so they join ordinary words.
      if (ch >= '\u0800')
        return Separator.G7FFLetter;
    }
    else
    {
      if (unicodeCategory == UnicodeCategory.InitialQuotePunctuation)
        return Separator.InitialQuotePunctuation;
      if (unicodeCategory != UnicodeCategory.CurrencySymbol)
      {
        if (unicodeCategory == UnicodeCategory.OpenPunctuation)
        {
          return Separator.InitialQuotePunctuation;
        }

        // Every other non-letter, non-digit character lands here, including spaces and control
        // characters; ReadWord checks line breaks and spaces before calling this.
        return Separator.Separator;
      }
    }
    return Separator.None;
  }

  internal static bool IsWhitespaceOnly(string value)
  {
    bool flag = false;
    if (value != null)
    {
      try
      {
        // Null input, and any exception the match throws, both give false.
        flag = TextScanner.whitespaceRegex.Match(value).Success;
      }
      catch
      {
      }
    }
    return flag;
  }

  internal static bool IsSpace(char ch)
  {
    return ch == ' ';
  }

  internal static bool IsTab(char ch)
  {
    return ch == '\t';
  }

  internal static int SkipWhitespaceIndex(string value, bool fromStart)
  {
    int num1 = 0;
    if (value == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 0));
    int num2 = 0;
    // Counting starts at the first or the last character, going inward, and stops at the first
    // character that is neither a space nor a tab; "  ab\t" gives 2 from the start and 1 from the
    // end, and an empty string gives 0.
    if (value.Length > 0)
      num2 = fromStart ? 0 : value.Length - 1;
    int num3 = num2;
    while (num3 >= 0 && num3 < value.Length)
    {
      char ch = value[num3];
      if (TextScanner.IsSpace(ch) || TextScanner.IsTab(ch))
      {
        ++num1;
        num3 = fromStart ? num3 + 1 : num3 - 1;
      }
      else
        break;
    }
    return num1;
  }

  private static bool ContainsChar(char[] chars, char ch)
  {
    if (chars == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 1));
    bool flag = false;
    for (int index = 0; index < chars.Length; ++index)
    {
      if (chars[index] == ch)
      {
        flag = true;
        break;
      }
    }
    return flag;
  }

  /// <summary>
  /// Runs once before the first use of TextScanner, so WhitespaceChars and the regex are set before
  /// any static helper reads them.
  /// </summary>
  static TextScanner()
  {
    TextScanner.WhitespaceChars = new char[2]{ ' ', '\t' };
    TextScanner.whitespaceRegex = new Regex(PdfNamedAction.b("", 19), RegexOptions.IgnoreCase | RegexOptions.Compiled);
  }
}
