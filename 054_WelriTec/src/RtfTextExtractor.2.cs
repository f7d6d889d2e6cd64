using System.Text;
using WelriTec.Documents;

/// <summary>
/// 从 RTF 字符流中读取文本片段
/// </summary>
internal class RtfTextExtractor : System.IDisposable
{
  const char BraceOpen = '{';
  const char BraceClose = '}';
  const char Backslash = '\\';
  const char Space = ' ';
  const char CarriageReturn = '\r';
  const char LineFeed = '\n';
  const char Semicolon = ';';
  const char Colon = ':';
  FormFieldState charKind;
  EncodedTextReader reader;
  string token;
  char lastChar;
  bool finished = false;
  bool atStart = true;
  bool readNext = true;
  RtfTokenType tokenType;
  string pendingText;

  public RtfTextExtractor(EncodedTextReader reader)
  {
    this.reader = reader;
  }

  public bool Finished
  {
    get { return finished; }
    set { finished = value; }
  }

  internal bool AtStart
  {
    set { atStart = value; }
  }

  public FormFieldState CharKind
  {
    get { return charKind; }
    set { charKind = value; }
  }

  public RtfTokenType TokenType
  {
    get { return tokenType; }
    set { tokenType = value; }
  }

  public EncodedTextReader Reader
  {
    get { return reader; }
  }

  public void Dispose()
  {
    if (reader != null)
    {
      reader.Dispose();
      reader = null;
    }
  }

  public string ReadPendingText()
  {
    if (string.IsNullOrEmpty(pendingText))
      pendingText = ReadTextRun();
    return pendingText;
  }

  public string PeekNextChar()
  {
    if (reader.EndOfStream)
      return string.Empty;
    return reader.PeekChar().ToString();
  }

  public string ReadTextRun()
  {
    if (!string.IsNullOrEmpty(pendingText))
    {
      token = pendingText;
      pendingText = string.Empty;
      return token;
    }

    if (reader.EndOfStream)
      return string.Empty;

    token = null;
    char current = readNext ? reader.ReadChar() : lastChar;

    if (current == LineFeed || current == CarriageReturn)
    {
      readNext = true;
      token = current.ToString();
      return token;
    }

    if (current == Space)
    {
      if (Finished && !atStart && reader.PeekChar() != Backslash)
      {
        token = reader.ReadBracedText();
        readNext = true;
        return token;
      }

      if (lastChar == BraceOpen && reader.PeekChar() == BraceClose)
      {
        readNext = true;
        return current.ToString();
      }

      char next = reader.ReadChar();
      while (!reader.EndOfStream && next != Backslash && next != Semicolon && next != BraceOpen
        && next != BraceClose && next != CarriageReturn && next != LineFeed)
      {
        token = token + next;
        next = reader.ReadChar();
      }

      lastChar = next;
      readNext = false;

      if (token != null)
      {
        if (TokenType == RtfTokenType.Text || TokenType == RtfTokenType.GroupEnd)
          return WelriTec.BookmarkStart.b("", 10) + token;
        return token;
      }

      if (lastChar != Backslash)
        readNext = true;

      if (next == BraceOpen && TokenType == RtfTokenType.GroupEnd)
      {
        pendingText = next.ToString();
        return current.ToString();
      }
      return next.ToString();
    }

    if (current == Backslash)
    {
      token = WelriTec.BookmarkStart.b("", 10);
      char following = reader.PeekChar();
      char next;

      if (following != '\'' && following != '~' && following != '*' && char.IsPunctuation(following))
      {
        next = reader.ReadChar();
        token = token + next;
        readNext = true;
      }
      else
      {
        next = reader.ReadChar();
        char afterNext = reader.PeekChar();

        if ((next == 'u' && char.IsDigit(afterNext))
          || (CharKind == FormFieldState.Encoded && (next == '\'' || next == '~')))
        {
          while (!reader.EndOfStream && next != BraceClose && next != Backslash && next != BraceOpen
            && next != CarriageReturn && next != LineFeed && next != Colon)
          {
            token = token + next;
            next = reader.ReadChar();
          }
        }
        else
        {
          while (!reader.EndOfStream && next != BraceClose && next != BraceOpen && next != Backslash
            && next != CarriageReturn && next != LineFeed && next != Semicolon && next != Colon
            && next != Space && !IsEscapedSymbol(next, token))
          {
            token = token + next;
            next = reader.ReadChar();
          }
        }
        readNext = false;
      }

      lastChar = next;
      if (token != null)
        return token;
      return next.ToString();
    }

    if (current == BraceOpen || current == BraceClose)
    {
      readNext = true;
      return current.ToString();
    }

    if (Finished && !atStart)
    {
      token = current.ToString() + reader.ReadBracedText();
      readNext = true;
      return token;
    }

    StringBuilder text = new StringBuilder();
    while (!reader.EndOfStream && current != Backslash && current != Semicolon && current != BraceOpen
      && current != BraceClose && current != CarriageReturn && current != LineFeed)
    {
      text.Append(current);
      current = reader.ReadChar();
    }

    readNext = true;
    if (text.Length == 0)
      return current.ToString();

    if (current == Backslash || current == Semicolon || current == BraceOpen
      || current == BraceClose || current == CarriageReturn || current == LineFeed)
    {
      lastChar = current;
      readNext = false;
    }
    return text.ToString();
  }

  bool IsEscapedSymbol(char symbol, string text)
  {
    if (string.IsNullOrEmpty(text))
      return false;
    if (text.Length < 2)
      return false;
    if (text[1].Equals('\''))
      return false;
    if (symbol.Equals('*') || symbol.Equals('-'))
      return false;
    if (!symbol.Equals('~'))
      return false;
    return char.IsPunctuation(symbol) || char.IsSymbol(symbol);
  }
}
