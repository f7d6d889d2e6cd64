/*
 * Turns a byte array of content into an ItemCollection of ContentItem entries, each pairing an
 * operator token with the operand tokens read before it. Parse drives ParseObject, which pulls
 * tokens from ContentLexer until end of input; operand texts build up in the shared operands list,
 * and each operator flushes them into a new item before the list is cleared. Some operators switch
 * to raw character reading: ReadToImageEnd and ReadInlineImageData scan for an 'E' followed by
 * 'I', and for image data CheckImageEnd looks ahead before accepting that pair as the end. The
 * code reads token, the builder taken from the lexer, after each scan as the text of the current
 * token.
 */
using LanvoDex.General.Render.PdfElement;
using System.Collections.Generic;
using System;

internal partial class ContentParser2
{
    private ContentLexer lexer;
    /// <summary>
    /// Filled on first use by CheckImageEnd with the ASCII text of the whole input; Parse sets it
    /// back to empty, so a later CheckImageEnd builds it again.
    /// </summary>
    private string content;
    /// <summary>
    /// Taken from the lexer in the constructor; the image readers overwrite it with the two end
    /// characters so that AddItem uses that pair as the operator.
    /// </summary>
    private System.Text.StringBuilder token;
    private ItemCollection items;
    /// <summary>
    /// Filled by the static constructor; during its lookahead CheckImageEnd rejects an image end if
    /// a following operator's text is not in this array.
    /// </summary>
    private static string[] operatorNames;
    /// <summary>
    /// Operand texts gathered since the last operator; AddItem copies them with ToArray, and
    /// callers then clear the list to start the next item.
    /// </summary>
    private System.Collections.Generic.List<string> operands = new System.Collections.Generic.List<string>();

    public ContentParser2(byte[] data)
    {
        lexer = new ContentLexer(data);
        token = lexer.GetTokenBuilder();
        items = new ItemCollection();
    }
    /// <summary>
    /// Reads raw characters until an 'E' directly followed by 'I', adding every other character as
    /// a one-character operand; for input "xEyEI" the operands are x, E and y. The pair then
    /// becomes the operator of a new item, the operands are cleared, and one more character past
    /// the pair is read.
    /// </summary>
    private void ReadToImageEnd()
    {
        System.Char first;
        System.Char second;
        while (true)
        {
            first = lexer.ReadChar();
            if (first != 'E')
            {
                operands.Add(first.ToString());
                continue;
            }
            second = lexer.ReadChar();
            if (second == 'I')
            {
                break;
            }
            operands.Add(first.ToString());
            operands.Add(second.ToString());
        }
        token.Length = 0;
        token.Append(first);
        token.Append(second);
        AddItem();
        operands.Clear();
        lexer.ReadChar();
    }
    /// <summary>
    /// Besides space, tab, line feed and carriage return, the NUL character also counts as white
    /// space here.
    /// </summary>
    private bool IsWhiteSpace(System.Char value)
    {
        return value == ' ' || value == '\t' || value == '\n' || value == '\r' || value == 0;
    }
    /// <summary>
    /// Decides whether the 'E' 'I' pair just read ends the image data. On first use it converts the
    /// whole input to ASCII and stores in contentEnd the last index of the b("", 18) string, or -1
    /// if it is absent.
    /// </summary>
    private void CheckImageEnd(System.Collections.Generic.List<byte> data, System.Char endSecond, System.Char endFirst, ref int contentEnd)
    {
        if (string.IsNullOrEmpty(content))
        {
            content = System.Text.Encoding.ASCII.GetString(lexer.GetData());
            contentEnd = content.LastIndexOf(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        // Lexer state is saved here and restored after the lookahead, so the tokens scanned ahead
        // are read again later; the current character is restored as endSecond.
        System.Char nextChar = lexer.PeekChar();
        bool isEnd = true;
        int position = lexer.GetPosition();
        lexer.ReadChar();
        // Lookahead runs only before contentEnd; when contentEnd is -1 or the position is at or
        // past it, isEnd stays true and the pair is accepted.
        if (position < contentEnd)
        {
            int maxTokens = 3;
            int count = 0;
            while (count < maxTokens)
            {
                // Up to three tokens are checked: a None token, or an operator whose text is not
                // in operatorNames, means the pair belonged to the image bytes.
                TokenType tokenType = NextToken();
                if (tokenType == TokenType.None)
                {
                    isEnd = false;
                    break;
                }
                if (tokenType == TokenType.Operator && System.Array.IndexOf<string>(operatorNames, lexer.GetTokenBuilder().ToString()) < 0)
                {
                    isEnd = false;
                    break;
                }
                count++;
            }
        }
        lexer.SetCurrentChar(endSecond);
        lexer.SetNextChar(nextChar);
        lexer.SetPosition(position);
        // A rejected pair is appended to the data as two bytes, and the token builder is left as
        // the lookahead scan left it.
        if (!isEnd)
        {
            data.Add((byte)endFirst);
            data.Add((byte)endSecond);
            return;
        }
        // An accepted pair becomes the token text and one more character is read; data must hold
        // at least one byte here, since its last element is read, and one trailing white-space
        // byte is dropped.
        token.Length = 0;
        token.Append(endFirst);
        token.Append(endSecond);
        lexer.ReadChar();
        if (ImageUtils.IsWhiteSpace(data[data.Count - 1]))
        {
            data.RemoveAt(data.Count - 1);
        }
    }
    /// <summary>
    /// Collects raw characters, each cast to a byte, up to the end of inline image data. An 'E' is
    /// considered only when followed by 'I' and then white space; it ends the data at once if the
    /// character before 'E' was white space or the input is nearly used up, and otherwise only if
    /// the character after that white space is 'Q'.
    /// </summary>
    private byte[] ReadInlineImageData()
    {
        System.Collections.Generic.List<byte> data = new System.Collections.Generic.List<byte>();
        int contentEnd = -1;
        System.Char previous;
        // Starting with a space means an "EI" at the very start of the data counts as preceded by
        // white space and goes straight to CheckImageEnd.
        System.Char current = ' ';
        // When the lexer sits on a carriage return, one ReadChar is done and its result dropped
        // before data is collected.
        if (lexer.GetCurrentChar() == '\r')
        {
            lexer.ReadChar();
        }
        while (true)
        {
            previous = current;
            current = lexer.ReadChar();
            if (current != 'E')
            {
                data.Add((byte)current);
                continue;
            }
            System.Char next = lexer.ReadChar();
            // For "EIx" with x not white space, or an 'E' followed by anything but 'I', both
            // characters stay in the data and scanning goes on.
            if (next != 'I' || !IsWhiteSpace(lexer.PeekChar()))
            {
                data.Add((byte)current);
                data.Add((byte)next);
                continue;
            }
            if (IsWhiteSpace(previous) || lexer.GetPosition() + 1 >= lexer.GetData().Length)
            {
                CheckImageEnd(data, next, current, ref contentEnd);
                return data.ToArray();
            }
            // The white space after "EI" is read here so the character after it can be peeked;
            // when that is not 'Q' the pair is kept as data.
            System.Char following = lexer.ReadChar();
            if (lexer.PeekChar() != 'Q')
            {
                data.Add((byte)current);
                data.Add((byte)next);
                continue;
            }
            // The lexer is moved back one position with its current and next characters reset,
            // undoing the extra read before CheckImageEnd runs.
            lexer.SetNextChar(following);
            lexer.SetCurrentChar(next);
            lexer.SetPosition(lexer.GetPosition() - 1);
            CheckImageEnd(data, next, current, ref contentEnd);
            return data.ToArray();
        }
    }
    /// <summary>
    /// Uses the current token text as the operator with a copy of the collected operands.
    /// </summary>
    private void AddItem()
    {
        string str = this.token.ToString();
        ContentItem item = new ContentItem(str, this.operands.ToArray());
        this.items.Add(item);
    }
    /// <summary>
    /// Same as AddItem, but the operator name is passed in and the stream content is attached to
    /// the item.
    /// </summary>
    private void AddItem(string operatorName, PdfStreamContent streamContent)
    {
        string _operator = operatorName;
        ContentItem item = new ContentItem(_operator, this.operands.ToArray(), streamContent);
        this.items.Add(item);
    }
    private TokenType NextToken()
    {
        return this.lexer.ScanNextToken();
    }
    /// <summary>
    /// Reads tokens until Eof or stopToken; operand token types are added as text and each operator
    /// closes an item. An exception thrown while handling one token, including the one raised for
    /// EndArray, is caught and ignored, so the loop moves on and the operands gathered so far are
    /// kept.
    /// </summary>
    private void ParseObject(TokenType stopToken)
    {
        string operatorName;
        TokenType tokenType;
        while ((tokenType = this.NextToken()) != TokenType.Eof)
        {
            try
            {
                if (tokenType == stopToken)
                {
                    return;
                }
                switch (tokenType)
                {
                    case TokenType.Integer:
                    case TokenType.Real:
                    case TokenType.String:
                    case TokenType.HexString:
                    case TokenType.UnicodeString:
                    case TokenType.UnicodeHexString:
                    case TokenType.Name:
                        this.operands.Add(this.token.ToString());
                        break;
                    case TokenType.Operator:
                        operatorName = this.token.ToString();
                        // The first matching branch adds the pending item and then reads raw
                        // characters through ReadToImageEnd, which adds its own item.
                        if (operatorName == LanvoDex.Actions.PdfNamedAction.b("", 2))
                        {
                            this.AddItem();
                            this.operands.Clear();
                            this.ReadToImageEnd();
                        }
                        else if (operatorName == LanvoDex.Actions.PdfNamedAction.b("", 2))
                        {
                            // Attaches the result of ReadInlineImage to the item and then clears
                            // the operands.
                            this.AddItem(operatorName, this.ReadInlineImage());
                            this.operands.Clear();
                        }
                        else if (operatorName == LanvoDex.Actions.PdfNamedAction.b("", 2))
                        {
                            this.AddItem();
                            this.operands.Clear();
                        }
                        else if (operatorName == LanvoDex.Actions.PdfNamedAction.b("", 2)
                            && (this.lexer.GetCurrentChar() == '0' || this.lexer.GetCurrentChar() == '1'))
                        {
                            this.token.Append(this.lexer.GetCurrentChar());
                            this.AddItem();
                            this.operands.Clear();
                            this.lexer.ReadChar();
                        }
                        else
                        {
                            this.AddItem();
                            this.operands.Clear();
                        }
                        break;
                    case TokenType.EndArray:
                        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2));
                }
            }
            catch (System.Exception)
            {
            }
        }
    }

    /// <summary>
    /// Reads one token and, unlike ParseObject, also adds operator text to the operands; EndArray
    /// throws instead, and the scanned type is returned.
    /// </summary>
    private TokenType ReadOperand()
    {
        TokenType tokenType = this.NextToken();
        switch (tokenType)
        {
            case TokenType.Integer:
            case TokenType.Real:
            case TokenType.String:
            case TokenType.HexString:
            case TokenType.UnicodeString:
            case TokenType.UnicodeHexString:
            case TokenType.Name:
            case TokenType.Operator:
                this.operands.Add(this.token.ToString());
                break;
            case TokenType.EndArray:
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        return tokenType;
    }
    /// <summary>
    /// Parses to end of input, then empties content so the ASCII copy made by CheckImageEnd is
    /// dropped; returns the items field itself.
    /// </summary>
    public ItemCollection Parse()
    {
        this.ParseObject(TokenType.Eof);
        this.content = "";
        return this.items;
    }
    /// <summary>
    /// Builds operatorNames once, before the type is first used, from b("", seed) calls with seed
    /// 16.
    /// </summary>
    static ContentParser2()
    {
        int seed = 16;
        ContentParser2.operatorNames = new string[]
        {
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed),
            LanvoDex.Actions.PdfNamedAction.b("", seed)
        };
    }
}
