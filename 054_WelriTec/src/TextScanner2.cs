/*
 * Walks an in-memory string with one cursor, position, which each Read method advances and each
 * Peek method saves, delegates to the matching Read, then restores. Lines end at \n, \r or \r\n,
 * treated as one break; words end at a space, tab or line break. Static helpers count characters,
 * test whether a string holds only spaces, tabs and dashes, and measure leading or trailing runs
 * of spaces and tabs. Close drops the text, so it has to be the last call.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec.Collections;

internal class TextScanner2
{
  public const char Space = ' ';
  public const char Tab = '\t';
  public const char Dash = '-';
  private const RegexOptions BlankRegexOptions = RegexOptions.Compiled | RegexOptions.IgnoreCase;
  private const string BlankPattern = "^[ \\t-]+$";
  public static readonly char[] WhitespaceChars = new char[3]
  {
    ' ',
    '\t',
    '-'
  };
  private static Regex blankRegex;
  private string text;
  private int position;

  public bool AtEnd()
  {
    return this.position == this.text.Length;
  }

  public int Length()
  {
    return this.text.Length;
  }

  public int Position()
  {
    return this.position;
  }

  /// <summary>
  /// No range check: AtEnd relies on position landing exactly on Length, so values must stay within
  /// 0 to Length.
  /// </summary>
  public void Position(int value) => this.position = value;

  public TextScanner2(string text)
  {
    if (text == null)
      throw new ArgumentNullException(nameof (text));
    this.text = text;
  }

  /// <summary>
  /// Jumps between matches with IndexOf; for "a-b-" and '-' it finds 1 and 3, then stops because
  /// the next start equals Length, giving 2.
  /// </summary>
  public static int CountChar(string text, char value)
  {
    if (text == null)
      throw new ArgumentNullException(nameof (text));
    int count = 0;
    int index = 0;
    while (true)
    {
      index = text.IndexOf(value, index);
      if (index == -1)
        break;
      ++count;
      ++index;
      if (index == text.Length)
        break;
    }
    return count;
  }

  public static int CountCharsIn(string text, char[] chars)
  {
    if (text == null)
      throw new ArgumentNullException(nameof (text));
    if (chars == null)
      throw new ArgumentNullException(nameof (chars));
    int count = 0;
    int index = 0;
    while (index < text.Length)
    {
      char ch = text[index];
      if (TextScanner2.ContainsChar(chars, ch))
        ++count;
      ++index;
    }
    return count;
  }

  /// <summary>
  /// Returns the text before the next line break and moves past it. For "ab\r\ncd" the first call
  /// gives "ab" with position 4, the next gives "cd" from the unterminated tail. An empty line
  /// yields ColumnCollection.b's value rather than "".
  /// </summary>
  public string ReadLine()
  {
    int index = this.position;
    while (index < this.Length())
    {
      char ch = this.text[index];
      if (ch == '\n' || ch == '\r')
      {
        string line = this.text.Substring(this.position, index - this.position);
        this.position = index + 1;
        if (ch == '\r' && this.position < this.Length() && this.text[this.position] == '\n')
          ++this.position;
        if (line == "")
          line = ColumnCollection.b("", 0);
        return line;
      }
      ++index;
    }
    if (index > this.position)
    {
      string rest = this.text.Substring(this.position, index - this.position);
      this.position = index;
      return rest;
    }
    // With position already at the end of text that ends in a line break, ColumnCollection.b's
    // value is returned without moving; otherwise null, including for empty text.
    if (index > 0 && index == this.position && index == this.Length() && (this.text[index - 1] == '\n' || this.text[index - 1] == '\r'))
      return ColumnCollection.b("", 0);
    return null;
  }

  public string PeekLine()
  {
    int num = this.position;
    string str = this.ReadLine();
    this.position = num;
    return str;
  }

  /// <summary>
  /// A space or tab ends a word and stays unread; if the cursor sits on one, that single character
  /// is the word, so "ab cd" reads as "ab", " ", "cd". A line break is consumed, giving "" when the
  /// cursor is on one.
  /// </summary>
  public string ReadWord()
  {
    int index = this.position;
    while (index < this.Length())
    {
      char ch = this.text[index];
      switch (ch)
      {
        case '\t':
        case ' ':
          if (index == this.position)
            ++index;
          string word = this.text.Substring(this.position, index - this.position);
          this.position = index;
          return word;
        case '\n':
        case '\r':
          string lineWord = this.text.Substring(this.position, index - this.position);
          this.position = index + 1;
          if (ch == '\r' && this.position < this.Length() && this.text[this.position] == '\n')
            ++this.position;
          return lineWord;
        default:
          ++index;
          break;
      }
    }
    if (index > this.position)
    {
      string rest = this.text.Substring(this.position, index - this.position);
      this.position = index;
      return rest;
    }
    return null;
  }

  public string PeekWord()
  {
    int num = this.position;
    string str = this.ReadWord();
    this.position = num;
    return str;
  }

  /// <summary>
  /// Returns '\0' at the end, which looks the same as a NUL in the text; check AtEnd when that
  /// matters.
  /// </summary>
  public char ReadChar()
  {
    char ch;
    if (!this.AtEnd())
    {
      ch = this.text[this.position];
      ++this.position;
    }
    else
      ch = char.MinValue;
    return ch;
  }

  /// <summary>
  /// Returns fewer than count characters if the text ends first, and "" when count is zero or less.
  /// </summary>
  public string ReadChars(int count)
  {
    StringBuilder stringBuilder = new StringBuilder();
    int num = 0;
    while (!this.AtEnd() && num < count)
    {
      char ch = this.ReadChar();
      stringBuilder.Append(ch);
      ++num;
    }
    return stringBuilder.ToString();
  }

  /// <summary>
  /// Peeks with ReadNextChar and advances by hand, so the stop character stays unread unless
  /// includeStop is set; with no match it reads to the end.
  /// </summary>
  public string ReadUntil(char stopChar, bool includeStop)
  {
    StringBuilder stringBuilder = new StringBuilder();
    while (!this.AtEnd())
    {
      char ch = this.ReadNextChar();
      if (ch != stopChar)
      {
        stringBuilder.Append(ch);
        ++this.position;
      }
      else
      {
        if (includeStop)
        {
          ++this.position;
          stringBuilder.Append(ch);
        }
        break;
      }
    }
    return stringBuilder.ToString();
  }

  public char ReadNextChar()
  {
    char ch;
    if (!this.AtEnd())
      ch = this.text[this.position];
    else
      ch = char.MinValue;
    return ch;
  }

  /// <summary>
  /// Afterwards any member that reads text, Length and AtEnd included, throws
  /// NullReferenceException.
  /// </summary>
  public void Close() => this.text = null;

  public string ReadToEnd()
  {
    string str;
    if (this.position == 0)
    {
      str = this.text;
      this.position = this.Length();
    }
    else
    {
      str = this.text.Substring(this.position, this.Length() - this.position);
      this.position = this.Length();
    }
    return str;
  }

  internal static bool IsBlank(string value)
  {
    if (value == null)
      return false;
    try
    {
      // At least one space, tab or dash is required, so "" is not blank; $ also matches before a
      // final \n, so "-\n" counts as blank.
      return TextScanner2.blankRegex.Match(value).Success;
    }
    catch
    {
      return false;
    }
  }

  internal static bool IsSpace(char value) => value == ' ';

  internal static bool IsTab(char value) => value == '\t';

  /// <summary>
  /// Counts spaces and tabs, not dashes, from the start or the end: "  ab\t" gives 2 from the start
  /// and 1 from the end; an all-blank string gives its Length.
  /// </summary>
  internal static int IndexOfNonWhitespace(string value, bool fromStart)
  {
    if (value == null)
      throw new ArgumentNullException(ColumnCollection.b("", 7));
    int count = 0;
    if (value.Length <= 0)
      return count;
    int index = fromStart ? 0 : value.Length - 1;
    while (index >= 0 && index < value.Length)
    {
      char ch = value[index];
      if (!TextScanner2.IsSpace(ch) && !TextScanner2.IsTab(ch))
        break;
      ++count;
      index = fromStart ? index + 1 : index - 1;
    }
    return count;
  }

  private static bool ContainsChar(char[] chars, char value)
  {
    if (chars == null)
      throw new ArgumentNullException(ColumnCollection.b("", 18));
    bool flag = false;
    int index = 0;
    while (!flag && index < chars.Length)
    {
      if (chars[index] == value)
        flag = true;
      ++index;
    }
    return flag;
  }

  static TextScanner2()
  {
    // Built once here so every IsBlank call reuses the same compiled regex.
    TextScanner2.blankRegex = new Regex("^[ \\t-]+$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
  }
}
