using System;
using System.Collections.Generic;
using System.Text;

using PdfElement = LanvoDex.General.Render.PdfElement;
using LanvoDex.Actions;

class ContentParser
{
    #region privat variable
    /// <summary>
    /// Single lexer for the whole stream; every reading method advances it, and EndInlineImage
    /// saves and restores its position.
    /// </summary>
    private ContentLexer lexer;
    /// <summary>
    /// Operands gathered since the last operator; every path that records an operation clears it
    /// afterwards, so tokens never carry over into the next operation.
    /// </summary>
    private List<string> operands = new List<string>();
    /// <summary>
    /// ASCII copy of the whole content, built lazily by EndInlineImage and emptied again by Parse.
    /// </summary>
    private string contentText;
    private StringBuilder tokenText;
    /// <summary>
    /// Operations in stream order; Parse returns this collection.
    /// </summary>
    private ListItemCollection operations;

    private static string[] operators = new string[] { LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3),
        LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3),
        LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3),
        LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3),
        LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3),
        LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3),
        LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3),
        LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3), LanvoDex.Actions.PdfNamedAction.GetString("", 3) };

    #endregion

    public ContentParser(byte[] content)
    {
        // The lexer's token text is taken once here; after each NextToken call the parser reads
        // the current token's text from tokenText.
        this.lexer = new ContentLexer(content);
        tokenText = lexer.GetToken();
        operations = new ListItemCollection();
    }
    private void ReadUntilEndImage()
    {
        char c;
        char c2;

        while (true)
        {
            c2 = lexer.ReadChar();
            if (c2 != 'E')
            {
                operands.Add(c2.ToString());
                continue;
            }
            c = lexer.ReadChar();
            if (c != 'I')
            {
                operands.Add(c2.ToString());
                operands.Add(c.ToString());
                continue;
            }

            tokenText.Length = 0;
            tokenText.Append(c2);
            tokenText.Append(c);
            AddOperation();
            operands.Clear();
            // Consumes the character after EI so that normal tokenizing resumes past it.
            lexer.ReadChar();
            return;
        }
    }
    private bool IsWhitespace(char value)
    {
        switch (value)
        {
            case '\0':
            case '\r':
            case '\n':
            case ' ':
            case '\t':
                return true;
        }
        return false;
    }
    /// <summary>
    /// Decides whether the just-read first/second pair really ends the image data. If it does,
    /// tokenText becomes their two characters, the lexer moves past them and one trailing
    /// whitespace byte is removed from data; if not, both bytes are appended to data as ordinary
    /// content.
    /// </summary>
    private void EndInlineImage(List<byte> data, char second, char first, ref int limit)
    {
        PdfElement.TokenType type;
        char current;
        bool isEnd;
        int position;

        if (string.IsNullOrEmpty(contentText))
        {
            // Encoding.ASCII yields one char per byte, so indices in contentText line up with
            // lexer byte positions and can be compared with position below.
            contentText = Encoding.ASCII.GetString(lexer.GetContent());
            limit = contentText.LastIndexOf(PdfNamedAction.GetString("", 10));
        }
        current = lexer.GetCurrentChar();
        isEnd = true;
        position = lexer.GetPosition();
        lexer.ReadChar();
        // The lookahead runs only before the limit offset; at or past it the match is accepted
        // without inspecting any tokens.
        if (position < limit)
        {
            for (int i = 0; i < 3; i++)
            {
                type = NextToken();
                if (type == PdfElement.TokenType.Unknown)
                {
                    isEnd = false;
                    break;
                }
                if (type == PdfElement.TokenType.Operator && Array.IndexOf<string>(operators, lexer.GetToken().ToString()) < 0)
                {
                    isEnd = false;
                    break;
                }
            }
        }
        lexer.SetPreviousChar(second);
        lexer.SetCurrentChar(current);
        lexer.SetPosition(position);
        if (!isEnd)
        {
            data.Add((byte)first);
            data.Add((byte)second);
            return;
        }
        tokenText.Length = 0;
        tokenText.Append(first);
        tokenText.Append(second);
        lexer.ReadChar();
        if (data.Count > 0 && PdfCharacters.IsWhitespace((int)data[data.Count - 1]))
            data.RemoveAt(data.Count - 1);
    }
    private byte[] ReadInlineImageData()
    {
        List<byte> list = new List<byte>();
        // Passed by reference to EndInlineImage, which sets it to the lookahead limit only when it
        // builds contentText.
        int num = -1;
        char ch1 = ' ';
        // A leading carriage return right after the dictionary's closing operator is skipped, so
        // it is not stored as image data.
        if (lexer.PeekChar() == '\r')
            lexer.ReadChar();
        while (true)
        {
            // ch2 keeps the byte read before the current one, which is needed to check for
            // whitespace before E.
            char ch2 = ch1;
            ch1 = lexer.ReadChar();
            if (ch1 != 'E')
            {
                list.Add((byte)ch1);
                continue;
            }
            char ch3 = lexer.ReadChar();
            if (ch3 != 'I' || !IsWhitespace(lexer.GetCurrentChar()))
            {
                list.Add((byte)ch1);
                list.Add((byte)ch3);
                continue;
            }
            if (IsWhitespace(ch2) || lexer.GetPosition() + 1 >= lexer.GetContent().Length)
            {
                EndInlineImage(list, ch3, ch1, ref num);
                return list.ToArray();
            }
            char ch4 = lexer.ReadChar();
            if (lexer.GetCurrentChar() != 'Q')
            {
                list.Add((byte)ch1);
                list.Add((byte)ch3);
                continue;
            }
            // Steps the lexer back one character so that the byte before the Q is read again after
            // the image ends.
            lexer.SetCurrentChar(ch4);
            lexer.SetPreviousChar(ch3);
            ContentLexer obj2 = lexer;
            obj2.SetPosition(obj2.GetPosition() - 1);
            EndInlineImage(list, ch3, ch1, ref num);
            return list.ToArray();
        }
    }
    /// <summary>
    /// Records the current tokenText as the operator, with a snapshot of the pending operands;
    /// callers clear operands afterwards.
    /// </summary>
    private void AddOperation()
    {
        string @operator = tokenText.ToString();
        ContentOperation op = new ContentOperation(@operator, operands.ToArray());
        operations.Add(op);
    }
    /// <summary>
    /// Variant that attaches the parsed inline dictionary; the operand snapshot includes the raw
    /// text appended by ReadInlineImageDictionary.
    /// </summary>
    private void AddOperation(string name, PdfArray2 dictionary)
    {
        ContentOperation op = new ContentOperation(name, operands.ToArray(), dictionary);
        operations.Add(op);
    }
    private PdfElement.TokenType NextToken()
    {
        return (lexer.NextToken());
    }
    /// <summary>
    /// Main loop: operand tokens pile up in operands and each operator flushes them into an
    /// operation. It returns when stopToken is seen or at end of stream, and an exception from one
    /// token is caught so parsing continues with the next token.
    /// </summary>
    private void ParseOperations(PdfElement.TokenType stopToken)
    {
        PdfElement.TokenType c;
        string lastOperator = string.Empty;

        while ((c = NextToken()) != PdfElement.TokenType.Eof)
        {
            try
            {
                if (c == stopToken)
                    return;

                switch (c)
                {
                    case PdfElement.TokenType.Integer:
                        operands.Add(tokenText.ToString());
                        break;

                    case PdfElement.TokenType.Real:
                        operands.Add(tokenText.ToString());
                        break;

                    case PdfElement.TokenType.String:
                        operands.Add(tokenText.ToString());
                        break;

                    case PdfElement.TokenType.HexString:
                        operands.Add(tokenText.ToString());
                        break;

                    case PdfElement.TokenType.UnicodeString:
                        operands.Add(tokenText.ToString());
                        break;

                    case PdfElement.TokenType.UnicodeHexString:
                        operands.Add(tokenText.ToString());
                        break;

                    case PdfElement.TokenType.Name:
                        operands.Add(tokenText.ToString());
                        break;

                    case PdfElement.TokenType.Operator:
                        lastOperator = tokenText.ToString();
                        if (lastOperator == PdfNamedAction.GetString("", 3))
                        {
                            AddOperation();
                            operands.Clear();
                            ReadUntilEndImage();
                        }
                        else if (lastOperator == PdfNamedAction.GetString("", 3))
                        {
                            // ReadInlineImageDictionary runs before AddOperation takes its operand
                            // snapshot, because arguments are evaluated before the call.
                            AddOperation(lastOperator, ReadInlineImageDictionary());
                            operands.Clear();
                        }
                        else if (lastOperator == PdfNamedAction.GetString("", 3))
                        {
                            AddOperation();
                            operands.Clear();
                        }
                        else if (lastOperator == PdfNamedAction.GetString("", 3) && (lexer.PeekChar() == '0' || lexer.PeekChar() == '1'))
                        {
                            tokenText.Append(lexer.PeekChar());
                            AddOperation();
                            operands.Clear();
                            lexer.ReadChar();
                        }
                        else
                        {
                            AddOperation();
                            operands.Clear();
                        }
                        break;

                    case PdfElement.TokenType.Comment:
                        break;

                    // Array brackets are skipped, so array elements end up as plain operands of
                    // the next operator.
                    case PdfElement.TokenType.BeginArray:
                        break;

                    case PdfElement.TokenType.EndArray:
                        throw new InvalidOperationException(PdfNamedAction.GetString("", 3));
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
        }
    }
    /// <summary>
    /// Reads one token and adds its text to operands for value-like kinds and for operators.
    /// BeginArray and Comment add nothing, which leaves operands empty so the caller stores no
    /// entry. EndArray throws.
    /// </summary>
    private PdfElement.TokenType ReadOperand()
    {
        PdfElement.TokenType token, type;

        token = NextToken();
        type = token;

        switch (type)
        {
            case PdfElement.TokenType.Integer:
                operands.Add(tokenText.ToString());
                return (token);

            case PdfElement.TokenType.Real:
                operands.Add(tokenText.ToString());
                return (token);

            case PdfElement.TokenType.String:
                operands.Add(tokenText.ToString());
                return (token);

            case PdfElement.TokenType.HexString:
                operands.Add(tokenText.ToString());
                return (token);

            case PdfElement.TokenType.UnicodeString:
                operands.Add(tokenText.ToString());
                return (token);

            case PdfElement.TokenType.UnicodeHexString:
                operands.Add(tokenText.ToString());
                return (token);

            case PdfElement.TokenType.Name:
                operands.Add(tokenText.ToString());
                return (token);

            case PdfElement.TokenType.Operator:
                operands.Add(tokenText.ToString());
                return (token);

            case PdfElement.TokenType.BeginArray:
                return (token);

            case PdfElement.TokenType.EndArray:
                throw new InvalidOperationException(PdfNamedAction.GetString("", 5));

            case PdfElement.TokenType.Comment:
                return (token);
        }
        return (token);
    }
    /// <summary>
    /// Reads key/value pairs until a closing operator token, stores them in a PdfArray2, normalizes
    /// one two-number entry, then reads the binary data. It appends the raw source text from the
    /// starting position to the end of the data as one operand.
    /// </summary>
    private PdfArray2 ReadInlineImageDictionary()
    {
        string[] strArray;
        PdfElement.TokenType token, type;
        PdfString tokenString;
        string str, text;
        PdfObject value;
        double[] tempDouble;
        bool isMask;
        byte[] a;

        int position = lexer.GetPosition();
        PdfArray2 dictionary = new PdfArray2();

        while (true)
        {
            token = NextToken();
            if (token == PdfElement.TokenType.Operator && tokenText.ToString().Equals(PdfNamedAction.GetString("", 2)))
                break;

            // Key text has a substring removed and may then be replaced by a fixed spelling from
            // the chain below, so equivalent spellings end up under one key.
            str = tokenText.ToString().Replace(PdfNamedAction.GetString("", 2), string.Empty);
            if (str.Equals(PdfNamedAction.GetString("", 2)))
                str = PdfNamedAction.GetString("", 2);
            else if (str.Equals(PdfNamedAction.GetString("", 2)))
                str = PdfNamedAction.GetString("", 2);
            else if (str.Equals(PdfNamedAction.GetString("", 2)))
                str = PdfNamedAction.GetString("", 2);
            else if (str.Equals(PdfNamedAction.GetString("", 2)))
                str = PdfNamedAction.GetString("", 2);
            else if (str.Equals(PdfNamedAction.GetString("", 2)))
                str = PdfNamedAction.GetString("", 2);
            else if (str.Equals(PdfNamedAction.GetString("", 2)))
                str = PdfNamedAction.GetString("", 2);
            else if (str.Equals(PdfNamedAction.GetString("", 2)))
                str = PdfNamedAction.GetString("", 2);
            else if (str.Equals(PdfNamedAction.GetString("", 2)))
                str = PdfNamedAction.GetString("", 2);
            else if (str.Equals(PdfNamedAction.GetString("", 2)))
                str = PdfNamedAction.GetString("", 2);

            type = ReadOperand();
            // String values and the fallback case are stored as names; Integer and Real values are
            // parsed with int.Parse and float.Parse, which use the current culture.
            if (operands.Count > 0)
            {
                if (type == PdfElement.TokenType.String)
                {
                    dictionary.SetName(str, operands[0]);
                }
                else if (type == PdfElement.TokenType.Integer)
                {
                    dictionary.SetValue(str, int.Parse(operands[0]));
                }
                else if (type == PdfElement.TokenType.Real)
                {
                    dictionary.SetValue(str, float.Parse(operands[0]));
                }
                else
                {
                    dictionary.SetName(str, operands[0]);
                }
            }
            operands.Clear();
        }

        tokenString = dictionary.GetDictionary(PdfNamedAction.GetString("", 2));
        // Runs only when the looked-up entry exists and its text parses as a boolean; the pair
        // then defaults to 0 and 1.
        if (tokenString != null && bool.TryParse(tokenString.GetText(), out isMask))
        {
            double[] numArray = new double[] { 0.0, 1.0 };
            tempDouble = numArray;

            value = dictionary.GetValue(PdfNamedAction.GetString("", 2));

            if (value is PdfArray)
            {
                tempDouble[0] = ((value as PdfArray).GetItem(0) as PdfNumber).GetDouble();
                tempDouble[1] = ((value as PdfArray).GetItem(1) as PdfNumber).GetDouble();
            }
            else if (value is PdfString)
            {
                // A string such as "[0.2 0.8]" loses its brackets, has a substring replaced and is
                // trimmed, then is split on single spaces. Only exactly two parts are parsed, and
                // a part that fails to parse becomes 0 through TryParse.
                text = (value as PdfString).GetText();

                text = text.TrimStart(new char[] { '[' });
                text = text.TrimEnd(new char[] { ']' });

                text = text.Replace(PdfNamedAction.GetString("", 2), PdfNamedAction.GetString("", 2));
                text = text.Trim();

                strArray = text.Split(' ');

                if (strArray.Length == 2)
                {
                    double.TryParse(strArray[0], out tempDouble[0]);
                    double.TryParse(strArray[1], out tempDouble[1]);
                }
            }

            dictionary.SetValue(PdfNamedAction.GetString("", 2), new PdfObject[] { new PdfArray(tempDouble) });
        }

        a = ReadInlineImageData();
        if (a.Length > 0)
        {
            ((PdfArray2)dictionary).SetData(a);
        }
        a = null;

        int end = lexer.GetPosition();
        StringBuilder builder = new StringBuilder();
        // Every byte from the start of the dictionary to the lexer's current position is copied as
        // one char, keeping the raw inline section as an operand.
        for (int i = position; i < end; i++)
        {
            builder.Append((char)lexer.GetContent()[i]);
        }
        operands.Add(builder.ToString());
        return (PdfArray2)dictionary;
    }
    /// <summary>
    /// Parses the whole stream to end of file and empties contentText so that the ASCII copy is not
    /// kept.
    /// </summary>
    public ListItemCollection Parse()
    {
        ParseOperations(PdfElement.TokenType.Eof);
        contentText = "";
        return this.operations;
    }
}
