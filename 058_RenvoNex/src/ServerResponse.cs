/// <summary>
/// Holds one parsed server reply: a tag, a kind, a status, the main text in Line, and up to two
/// extra text parts, which the shorter constructors leave null. CreateTokenizer and ToString build
/// the full text the same way. When the first extra part is null or empty they use Line alone.
/// Otherwise they use Line, CR LF, then both parts back to back, so a second part without a first
/// is dropped. Because this is a struct, the setters change only the copy they are called on.
/// </summary>
struct ServerResponse
{
    #region constructors
    internal ServerResponse(string args, ResponseKind command, ResponseStatus verb, string text)
    {
        _args = args;
        _command = command;
        _verb = verb;
        Line = text;
        _text2 = null;
        _twoLines = null;
    }

    internal ServerResponse(string args, ResponseKind command, ResponseStatus verb, string text, string text2)
    {
        _args = args;
        _command = command;
        _verb = verb;
        Line = text;
        _text2 = text2;
        _twoLines = null;
    }

    internal ServerResponse(string args, ResponseKind command, ResponseStatus verb, string text, string text2, string twoLines)
    {
        _args = args;
        _command = command;
        _verb = verb;
        Line = text;
        _text2 = text2;
        _twoLines = twoLines;
    }
    #endregion

    #region properties
    internal string LineText()
    {
        return Line;
    }
    internal ResponseStatus Status()
    {
        return _verb;
    }
    internal string Tag()
    {
        return _args;
    }
    internal ResponseKind Kind()
    {
        return _command;
    }
    internal string FirstLiteral()
    {
        return _text2;
    }
    internal void FirstLiteral(string text2)
    {
        _text2 = text2;
    }
    internal string SecondLiteral()
    {
        return _twoLines;
    }
    internal void SecondLiteral(string twoLines)
    {
        _twoLines = twoLines;
    }
    internal ResponseTokenEnumerator CreateTokenizer()
    {
        if (string.IsNullOrEmpty(_text2))
        {
            return new ResponseTokenEnumerator(Line);
        }
        else
        {
            return new ResponseTokenEnumerator(string.Format("{0}\r\n{1}{2}", Line, _text2, _twoLines));
        }
    }
    #endregion

    internal string Line;
    private ResponseStatus _verb;
    private string _args;
    private string _text2;
    private string _twoLines;
    private ResponseKind _command;

    #region printing
    public override string ToString()
    {
        if (string.IsNullOrEmpty(_text2))
        {
            return Line;
        }
        else
        {
            return string.Format("{0}\r\n{1}{2}", Line, _text2, _twoLines);
        }
    }
    #endregion
}
