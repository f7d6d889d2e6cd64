class ContentParser
{
    private ContentLexer lexer;

    /// <summary>
    /// ASCII text of the whole input, built on first use by ValidateImageEnd and reset by Parse.
    /// </summary>
    private string dataText;

    private System.Text.StringBuilder tokenText;

    private IContentElementList elements;

    /// <summary>
    /// Operator names that ValidateImageEnd accepts among the tokens following a candidate image
    /// end.
    /// </summary>
    private static string[] operators;

    /// <summary>
    /// Operand strings waiting for the next operator; cleared each time an operation is recorded.
    /// </summary>
    private System.Collections.Generic.List<string> operands = new System.Collections.Generic.List<string>();

    public ContentParser(byte[] data)
    {
        lexer = new ContentLexer(data);
        // Kept so this class can read the current token's text and also overwrite it before
        // AddOperation.
        tokenText = lexer.TokenText();
        elements = new IContentElementList();
    }

    /// <summary>
    /// Runs after an ID operator: each character read becomes its own one-character operand until E
    /// is followed directly by I, which is recorded as an "EI" operation carrying those operands.
    /// </summary>
    private void ParseInlineImageData()
    {
        while (true)
        {
            char first = lexer.ReadChar();
            if (first != 'E')
            {
                operands.Add(first.ToString());
                continue;
            }
            char second = lexer.ReadChar();
            if (second != 'I')
            {
                // A pair such as "Ex" is kept as two operands, and scanning resumes after the
                // second character.
                operands.Add(first.ToString());
                operands.Add(second.ToString());
                continue;
            }
            // Rewrites the token text so that AddOperation takes "EI" as the operation name.
            tokenText.Length = 0;
            tokenText.Append(first);
            tokenText.Append(second);
            AddOperation();
            operands.Clear();
            // Consumes the character after "EI" so that tokenizing resumes beyond it.
            lexer.ReadChar();
            return;
        }
    }

    private bool IsWhitespace(char value)
    {
        // The NUL character also counts as whitespace; characters not listed, such as form feed,
        // do not.
        if (value == '\0' || value == '\n' || value == '\r' || value == ' ' || value == '\t')
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Decides whether the pair firstChar, lastChar (E then I) just read ends the image data. It
    /// either writes the pair back into data as ordinary bytes, or sets the token text to the pair
    /// and steps past it.
    /// </summary>
    private void ValidateImageEnd(System.Collections.Generic.List<byte> data, char lastChar, char firstChar, ref int searchLimit)
    {
        // Built once per parse; searchLimit becomes the index of the last "/LastChar" in the data,
        // or -1 if the text is absent.
        if (string.IsNullOrEmpty(dataText))
        {
            dataText = System.Text.Encoding.ASCII.GetString(lexer.GetData());
            searchLimit = dataText.LastIndexOf("/LastChar");
        }
        char nextChar = lexer.PeekChar();
        bool isEnd = true;
        int position = lexer.GetPosition();
        lexer.ReadChar();
        // The look-ahead runs only before that index; at or after it, including when searchLimit
        // is -1, the pair is accepted without checking.
        if (position < searchLimit)
        {
            int maxTokens = 3;
            // Reads up to three tokens. An Unknown token, or an operator missing from operators,
            // means the pair was image bytes. For example, "EI Q" passes because Q is listed.
            for (int count = 0; count < maxTokens; count++)
            {
                LanvoDex.General.Render.PdfElement.TokenType tokenType = NextToken();
                if (tokenType == LanvoDex.General.Render.PdfElement.TokenType.Unknown)
                {
                    isEnd = false;
                    break;
                }
                if (tokenType == LanvoDex.General.Render.PdfElement.TokenType.Operator && System.Array.IndexOf(operators, lexer.TokenText().ToString()) < 0)
                {
                    isEnd = false;
                    break;
                }
            }
        }
        // Restores the lexer state saved before the look-ahead, so the tokens read above are read
        // again later.
        lexer.SetCurrentChar(lastChar);
        lexer.SetNextChar(nextChar);
        lexer.SetPosition(position);
        if (!isEnd)
        {
            // Rejected: the pair becomes part of the image data.
            data.Add((byte)firstChar);
            data.Add((byte)lastChar);
            return;
        }
        tokenText.Length = 0;
        tokenText.Append(firstChar);
        tokenText.Append(lastChar);
        lexer.ReadChar();
        // Drops one whitespace byte that came just before the accepted E. For example, data ending
        // in "...\n" before "EI" loses the "\n".
        if (PdfResolver.IsWhitespace(data[data.Count - 1]))
        {
            data.RemoveAt(data.Count - 1);
        }
    }

    /// <summary>
    /// Collects raw inline-image bytes up to the EI marker and hands each candidate marker to
    /// ValidateImageEnd. A candidate is E, then I, with whitespace after it.
    /// </summary>
    private byte[] ReadInlineImageBytes()
    {
        System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
        int searchLimit = -1;
        // Starting at a space makes the first pair look preceded by whitespace, so data beginning
        // "EI " is tested at once.
        char current = ' ';
        char previous;
        // A carriage return right after ID is skipped and not stored as image data.
        if (lexer.CurrentChar() == '\r')
        {
            lexer.ReadChar();
        }
        while (true)
        {
            previous = current;
            current = lexer.ReadChar();
            if (current != 'E')
            {
                list.Add((byte)current);
                continue;
            }
            char next = lexer.ReadChar();
            if (next != 'I' || !IsWhitespace(lexer.PeekChar()))
            {
                list.Add((byte)current);
                list.Add((byte)next);
                continue;
            }
            // Whitespace before the E, as in " EI\n", is the usual end form and goes straight to
            // validation.
            if (IsWhitespace(previous))
            {
                ValidateImageEnd(list, next, current, ref searchLimit);
                return list.ToArray();
            }
            // When the marker sits at the very end of the input, nothing follows it to check, so
            // it is validated as it stands.
            if (lexer.GetPosition() + 1 >= lexer.GetData().Length)
            {
                ValidateImageEnd(list, next, current, ref searchLimit);
                return list.ToArray();
            }
            // Otherwise the whitespace after EI is read, and the character beyond it must be 'Q'.
            // For example, "xEI\nQ" ends the data.
            char following = lexer.ReadChar();
            if (lexer.PeekChar() != 'Q')
            {
                list.Add((byte)current);
                list.Add((byte)next);
                continue;
            }
            // Steps the lexer back one character, so ValidateImageEnd starts from the same state
            // as on the other two paths.
            lexer.SetNextChar(following);
            lexer.SetCurrentChar(next);
            lexer.SetPosition(lexer.GetPosition() - 1);
            ValidateImageEnd(list, next, current, ref searchLimit);
            return list.ToArray();
        }
    }

    /// <summary>
    /// Names the operation from the current token text; ToArray copies the operands, so clearing
    /// the list afterwards leaves the operation intact.
    /// </summary>
    private void AddOperation()
    {
        string text = tokenText.ToString();
        ContentOperation operation = new ContentOperation(text, operands.ToArray());
        elements.Add(operation);
    }

    /// <summary>
    /// Same as above but with an explicit name and an inline image stream attached.
    /// </summary>
    private void AddOperation(string name, ContentStream image)
    {
        string text = name;
        ContentOperation operation = new ContentOperation(text, operands.ToArray(), image);
        elements.Add(operation);
    }

    private LanvoDex.General.Render.PdfElement.TokenType NextToken()
    {
        return lexer.NextToken();
    }

    /// <summary>
    /// Main loop: reads tokens until Eof or stopToken and turns each operator, together with the
    /// values gathered before it, into an operation.
    /// </summary>
    private void ParseUntil(LanvoDex.General.Render.PdfElement.TokenType stopToken)
    {
        string text = null;
        LanvoDex.General.Render.PdfElement.TokenType tokenType = LanvoDex.General.Render.PdfElement.TokenType.Unknown;
        LanvoDex.General.Render.PdfElement.TokenType tokenType2;
        while ((tokenType2 = NextToken()) != LanvoDex.General.Render.PdfElement.TokenType.Eof)
        {
            // Any exception raised while handling a token is caught and the loop moves on, so the
            // bad token is skipped and the pending operands stay.
            try
            {
                if (tokenType2 == stopToken)
                {
                    break;
                }
                tokenType = tokenType2;
                switch (tokenType)
                {
                    case LanvoDex.General.Render.PdfElement.TokenType.Comment:
                    // Comments and '[' are dropped, so the elements of an array such as [1 2]
                    // become separate flat operands.
                    case LanvoDex.General.Render.PdfElement.TokenType.BeginArray:
                        continue;
                    case LanvoDex.General.Render.PdfElement.TokenType.Integer:
                        operands.Add(tokenText.ToString());
                        continue;
                    case LanvoDex.General.Render.PdfElement.TokenType.Real:
                        operands.Add(tokenText.ToString());
                        continue;
                    case LanvoDex.General.Render.PdfElement.TokenType.String:
                    case LanvoDex.General.Render.PdfElement.TokenType.HexString:
                    case LanvoDex.General.Render.PdfElement.TokenType.UnicodeString:
                    case LanvoDex.General.Render.PdfElement.TokenType.UnicodeHexString:
                        operands.Add(tokenText.ToString());
                        continue;
                    case LanvoDex.General.Render.PdfElement.TokenType.Name:
                        operands.Add(tokenText.ToString());
                        continue;
                    case LanvoDex.General.Render.PdfElement.TokenType.Operator:
                        text = tokenText.ToString();
                        // ReadInlineImage consumes the image dictionary and data, and adds the
                        // image's source text to operands before the operation is built.
                        if (text == "BI")
                        {
                            AddOperation("BI", ReadInlineImage());
                            operands.Clear();
                            continue;
                        }
                        // The ID operation is recorded first, then the characters that follow
                        // become operands of an EI operation.
                        if (text == "ID")
                        {
                            AddOperation();
                            operands.Clear();
                            ParseInlineImageData();
                            continue;
                        }
                        // When this operator is followed directly by '0' or '1', that digit is
                        // joined to its name and consumed.
                        if (text == LanvoDex.Actions.PdfNamedAction.b("", 6) && (lexer.CurrentChar() == '0' || lexer.CurrentChar() == '1'))
                        {
                            tokenText.Append(lexer.CurrentChar());
                            AddOperation();
                            operands.Clear();
                            lexer.ReadChar();
                            continue;
                        }
                        AddOperation();
                        operands.Clear();
                        continue;
                    case LanvoDex.General.Render.PdfElement.TokenType.EndArray:
                        // Thrown for a stray ']', then caught below, so the bracket is simply
                        // skipped.
                        throw new System.InvalidOperationException("Cannot close an array that has not been open");
                }
            }
            catch (System.Exception ex)
            {
                string message = ex.Message;
                continue;
            }
        }
    }

    /// <summary>
    /// Reads one token and adds its text to operands for every value kind, including operators. It
    /// returns the token type so the caller can choose how to convert the value. Unlike ParseUntil,
    /// it does not catch the EndArray exception.
    /// </summary>
    private LanvoDex.General.Render.PdfElement.TokenType ReadValue()
    {
        LanvoDex.General.Render.PdfElement.TokenType tokenType = NextToken();
        switch (tokenType)
        {
            case LanvoDex.General.Render.PdfElement.TokenType.Comment:
            case LanvoDex.General.Render.PdfElement.TokenType.BeginArray:
                break;
            case LanvoDex.General.Render.PdfElement.TokenType.Integer:
                operands.Add(tokenText.ToString());
                break;
            case LanvoDex.General.Render.PdfElement.TokenType.Real:
                operands.Add(tokenText.ToString());
                break;
            case LanvoDex.General.Render.PdfElement.TokenType.String:
            case LanvoDex.General.Render.PdfElement.TokenType.HexString:
            case LanvoDex.General.Render.PdfElement.TokenType.UnicodeString:
            case LanvoDex.General.Render.PdfElement.TokenType.UnicodeHexString:
                operands.Add(tokenText.ToString());
                break;
            case LanvoDex.General.Render.PdfElement.TokenType.Name:
                operands.Add(tokenText.ToString());
                break;
            case LanvoDex.General.Render.PdfElement.TokenType.Operator:
                operands.Add(tokenText.ToString());
                break;
            case LanvoDex.General.Render.PdfElement.TokenType.EndArray:
                throw new System.InvalidOperationException("Cannot close an array that has not been open");
        }
        return tokenType;
    }

    private ContentStream ReadInlineImage()
    {
        // Start offset, used after the image bytes are read to capture the raw source text of the
        // whole image.
        int start = lexer.GetPosition();
        PdfDictionary image = new ContentStream();
        while (true)
        {
            LanvoDex.General.Render.PdfElement.TokenType tokenType = NextToken();
            if (tokenType == LanvoDex.General.Render.PdfElement.TokenType.Operator && tokenText.ToString().Equals("ID"))
            {
                break;
            }
            // Keys are stored without their slash, so "/W" becomes "W".
            string key = tokenText.ToString().Replace("/", string.Empty);
            // Compares the key with strings returned by PdfNamedAction.b and replaces it on a
            // match; the first matching branch wins.
            if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 0)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 0);
            }
            else if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 0)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 0);
            }
            else if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 0)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 0);
            }
            else if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 0)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 0);
            }
            else if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 0)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 0);
            }
            else if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 0)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 0);
            }
            else if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 0)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 0);
            }
            else if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 0)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 0);
            }
            else if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 0)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 0);
            }
            LanvoDex.General.Render.PdfElement.TokenType valueType = ReadValue();
            // Integers use int.Parse under the current culture, while reals use the invariant
            // culture. Strings and every other type are stored with SetName.
            if (operands.Count > 0)
            {
                if (valueType == LanvoDex.General.Render.PdfElement.TokenType.String)
                {
                    image.SetName(key, operands[0]);
                }
                else if (valueType == LanvoDex.General.Render.PdfElement.TokenType.Integer)
                {
                    image.SetProperty(key, int.Parse(operands[0]));
                }
                else if (valueType == LanvoDex.General.Render.PdfElement.TokenType.Real)
                {
                    image.SetProperty(key, float.Parse(operands[0], System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    image.SetName(key, operands[0]);
                }
            }
            // Cleared after each pair so that the next value lands at index 0.
            operands.Clear();
        }
        PdfString imageMask = image.GetString(LanvoDex.Actions.PdfNamedAction.b("", 0));
        if (imageMask != null)
        {
            bool isMask;
            // Only runs when this entry's value parses as a boolean ("true" or "false",
            // case-insensitive). The decode pair then defaults to 0 and 1.
            if (bool.TryParse(imageMask.GetValue(), out isMask))
            {
                double[] decode = new double[2] { 0.0, 1.0 };
                IStatusHolder decodeValue = image.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 0));
                if (decodeValue is PdfArray)
                {
                    decode[0] = ((decodeValue as PdfArray).GetElement(0) as NumericPrimitive).Priority();
                    decode[1] = ((decodeValue as PdfArray).GetElement(1) as NumericPrimitive).Priority();
                }
                else if (decodeValue is PdfString)
                {
                    // A string form such as "[1 0]" is trimmed and split on single spaces, and
                    // exactly two parts are required. A part that fails TryParse becomes 0, so "[1
                    // x]" yields 1 and 0.
                    string text = (decodeValue as PdfString).GetValue();
                    text = text.TrimStart('[');
                    text = text.TrimEnd(']');
                    text = text.Replace(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Actions.PdfNamedAction.b("", 0));
                    text = text.Trim();
                    string[] parts = text.Split(' ');
                    if (parts.Length == 2)
                    {
                        double.TryParse(parts[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out decode[0]);
                        double.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out decode[1]);
                    }
                }
                PdfArray decodeArray = new PdfArray(decode);
                // The computed pair is written back as an array under the same key.
                image.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 0), new IStatusHolder[] { decodeArray });
            }
        }
        byte[] bytes = ReadInlineImageBytes();
        if (bytes.Length > 0)
        {
            (image as ContentStream).WriteBytes(bytes);
        }
        // Each byte from start to the current position is appended as one char. The resulting text
        // is added to operands, which AddOperation then snapshots.
        int end = lexer.GetPosition();
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int i = start; i < end; i++)
        {
            stringBuilder.Append((char)lexer.GetData()[i]);
        }
        operands.Add(stringBuilder.ToString());
        return image as ContentStream;
    }

    /// <summary>
    /// Parses the whole input and returns the accumulated elements list.
    /// </summary>
    public IContentElementList Parse()
    {
        ParseUntil(LanvoDex.General.Render.PdfElement.TokenType.Eof);
        // Resets the cached text so that a later ValidateImageEnd call rebuilds it.
        dataText = "";
        return elements;
    }

    static ContentParser()
    {
        operators = new string[]
        {
            "TJ",
            "Tj",
            "'",
            "\"",
            "d0",
            "d1",
            "Do",
            "BI",
            "f",
            "h",
            "j",
            "J",
            "l",
            "m",
            "re",
            "rg",
            "s",
            "v",
            "w",
            "y",
            "gs",
            "cs",
            "B",
            "b",
            "c",
            "g",
            "i",
            "k",
            "n",
            "q",
            "r",
            "ri",
            "BT",
            "B*",
            "b*",
            "ET",
            "s*",
            "Tc",
            "Td",
            "TD",
            "Tf",
            "Tf",
            "Tm",
            "Tr",
            "Ts",
            "Tw",
            "Tz",
            "T*",
            "W",
            "W*",
            "q*",
            "cm",
            "BMC",
            "BDC",
            "EMC",
            "MP",
            "DP",
            "BX",
            "EX",
            "sh",
            "CS",
            "SCN",
            "TL",
            "RG",
            "rg",
            "K",
            "k",
            "SC",
            "sc"
        };
    }
}
