/*
 * Turns a content byte stream into a list of operations. Tokens come from the lexer in a loop.
 * Operand tokens collect as text in the operands list, and each operator token becomes one
 * ContentOperation2 that holds the operator text and a copy of those operands, after which the
 * list is cleared. Inline images take a separate path: ParseInlineImage reads key/value pairs into
 * a PdfStream. ReadInlineImageBytes then copies raw characters up to an 'E' 'I' pair, and
 * ConfirmImageEnd looks up to three tokens ahead to decide whether that pair really ends the data.
 * Every method shares tokenText and operands, and Parse drives the whole run.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Render.PdfElement;

/// <summary>
/// 内容解析器
/// </summary>
internal class ContentParser
{
    /// <summary>
    /// 字节流
    /// </summary>
    private PdfLexer lexer;
    /// <summary>
    /// ASCII text of the whole array returned by ᜐ(); ConfirmImageEnd builds it when it is first
    /// needed, and Parse resets it to empty.
    /// </summary>
    private string content;
    /// <summary>
    /// Taken from the lexer once in the constructor; the parser reads the current token's text here
    /// after NextToken and overwrites it before some AddOperation calls.
    /// </summary>
    private StringBuilder tokenText;
    /// <summary>
    /// Receives every operation in source order; Parse returns it.
    /// </summary>
    private OperationCollector operations;
    /// <summary>
    /// Filled by the static constructor; ConfirmImageEnd accepts an operator token after an
    /// image-end candidate only if its text is listed here.
    /// </summary>
    private static string[] operatorNames;
    /// <summary>
    /// 操作数集合
    /// </summary>
    private List<string> operands = new List<string>();

    /// <summary>
    /// 初始化一个 <see cref="ContentParser"/> 对象
    /// </summary>
    /// <param name="input"></param>
    public ContentParser(byte[] input)
    {
        this.lexer = new PdfLexer(input);
        this.tokenText = this.lexer.ᜌ();
        this.operations = new OperationCollector();
    }

    /// <summary>
    /// 解析内联图像 (Inline Images)
    /// </summary>
    private void ReadUntilEndImage()
    {
        // Stores every character from kzz as its own operand until an 'E' is directly followed by
        // 'I'; an 'E' followed by anything else stores both characters and scanning goes on. For
        // example, "xEyEI" yields operands x, E, y.
        char ch1;
        char ch2 = default(char);
        while (true)
        {
            ch1 = this.lexer.kzz();
            if (ch1 != 'E')
            {
                this.operands.Add(ch1.ToString());
                continue;
            }
            ch2 = this.lexer.kzz();
            if (ch2 == 'I')
                break;
            this.operands.Add(ch1.ToString());
            this.operands.Add(ch2.ToString());
        }
        // The 'E' 'I' pair replaces the token text, so the extra operation is named by those two
        // characters and carries the collected characters as operands.
        this.tokenText.Length = 0;
        this.tokenText.Append(ch1);
        this.tokenText.Append(ch2);
        this.AddOperation();
        this.operands.Clear();
        // Moves past one more character after the marker before control returns to
        // ParseOperations.
        ch2 = this.lexer.kzz();
    }

    /// <summary>
    /// NUL, CR, LF, space and tab count as whitespace; form feed is not in this set.
    /// </summary>
    private bool IsWhiteSpace(char ch)
    {
        return ch == '\0' || ch == '\r' || ch == '\n' || ch == ' ' || ch == '\t';
    }

    /// <summary>
    /// 确认内联图像数据是否在此结束
    /// </summary>
    /// <param name="buf"></param>
    /// <param name="ch1"></param>
    /// <param name="ch2"></param>
    /// <param name="pos">内联图像结束地址</param>
    private void ConfirmImageEnd(List<byte> buf, char ch1, char ch2, ref int pos)
    {
        // Saves the lexer state, tries up to three tokens after the pair, then restores that state
        // before acting on the result. If the end is rejected, the pair goes back into buf as 'E'
        // then 'I', because the callers pass 'I' as ch1 and 'E' as ch2.
        int key = 15;
        if (string.IsNullOrEmpty(this.content))
            this.content = Encoding.ASCII.GetString(this.lexer.ᜐ());
        // The callers pass -1, which triggers the LastIndexOf search; if the text is not found,
        // pos stays -1, the lookahead below is skipped and the pair is accepted.
        if (pos < 0)
            pos = this.content.LastIndexOf(PdfNamedAction.b("", key));
        char current = this.lexer.ᜏ();
        bool isEnd = true;
        int position = this.lexer.ᜑ();
        this.lexer.kzz();
        // Lookahead runs only when the position lies before pos; at or past it the pair is
        // accepted without checks.
        if (position < pos)
        {
            int count = 3;
            for (int i = 0; i < count; i++)
            {
                // A default TokenType, or an operator that is missing from operatorNames, means
                // the following bytes are not treated as content, so the pair is kept as image
                // data.
                TokenType type = this.NextToken();
                if (type == default(TokenType))
                {
                    isEnd = false;
                    break;
                }
                if (type == TokenType.Operator && Array.IndexOf<string>(operatorNames, this.lexer.ᜌ().ToString()) < 0)
                {
                    isEnd = false;
                    break;
                }
            }
        }
        // Passes the values saved before the lookahead back to the lexer, so the tokens that were
        // peeked can be read again by ParseOperations.
        this.lexer.ᜄ(ch1);
        this.lexer.ᜅ(current);
        this.lexer.ᜀ(position);
        if (!isEnd)
        {
            buf.Add((byte)ch2);
            buf.Add((byte)ch1);
            return;
        }
        // The pair is accepted: it becomes the token text, and one more character is consumed.
        this.tokenText.Length = 0;
        this.tokenText.Append(ch2);
        this.tokenText.Append(ch1);
        ch1 = this.lexer.kzz();
        // If sprṇ.ᜀ accepts the last collected byte, that byte is dropped from the image data.
        if (sprṇ.ᜀ((int)buf[buf.Count - 1]))
            buf.RemoveAt(buf.Count - 1);
    }

    /// <summary>
    /// 获取内联图像数据流
    /// </summary>
    /// <returns></returns>
    private byte[] ReadInlineImageBytes()
    {
        // Each char is cast to byte, which keeps only its low 8 bits.
        var bytes = new List<byte>();
        int pos = -1;
        var ch2 = ' ';
        // A leading '\r' reported by kzw is skipped once before copying starts.
        if (this.lexer.kzw() == '\r')
            this.lexer.kzz();
        while (true)
        {
            // ch1 holds the character before the current one. It starts as a space, so an "EI" at
            // the very start counts as preceded by whitespace.
            var ch1 = ch2;
            ch2 = this.lexer.kzz();
            if (ch2 != 'E')
            {
                bytes.Add((byte)ch2);
                continue;
            }
            var ch3 = this.lexer.kzz();
            // An 'E' is a candidate only when 'I' follows and ᜏ() gives whitespace; "EX" or "EI7"
            // stay in the data.
            if (ch3 != 'I' || !this.IsWhiteSpace(this.lexer.ᜏ()))
            {
                bytes.Add((byte)ch2);
                bytes.Add((byte)ch3);
                continue;
            }
            // The pair is checked directly when whitespace precedes the 'E' or the position has
            // reached the end of the ᜐ() array.
            if (this.IsWhiteSpace(ch1) || this.lexer.ᜑ() + 1 >= this.lexer.ᜐ().Length)
            {
                this.ConfirmImageEnd(bytes, ch3, ch2, ref pos);
                return bytes.ToArray();
            }
            // Otherwise one more character is read. If ᜏ() then gives 'Q', the lexer is moved back
            // one position and the pair is still checked as an end marker.
            var next = this.lexer.kzz();
            if (this.lexer.ᜏ() == 'Q')
            {
                this.lexer.ᜅ(next);
                this.lexer.ᜄ(ch3);
                this.lexer.ᜀ(this.lexer.ᜑ() - 1);
                this.ConfirmImageEnd(bytes, ch3, ch2, ref pos);
                return bytes.ToArray();
            }
            bytes.Add((byte)ch2);
            bytes.Add((byte)ch3);
        }
    }

    /// <summary>
    /// 将操作符和操作数写入<see cref="operations"/>中
    /// </summary>
    private void AddOperation()
    {
        // ToArray copies the operands, so callers can clear the list right after this call.
        this.operations.ᜀ(new ContentOperation2(this.tokenText.ToString(), this.operands.ToArray()));
    }

    /// <summary>
    /// Same as above, but also attaches the inline image stream built by ParseInlineImage.
    /// </summary>
    private void AddOperation(string op, PdfStream param)
    {
        string op2 = op;
        ContentOperation2 opName = new ContentOperation2(op2, this.operands.ToArray(), param);
        this.operations.ᜀ(opName);
    }

    private TokenType NextToken()
    {
        return this.lexer.ᜎ();
    }

    /// <summary>
    /// Stops at Eof or at the given type; Parse passes Eof, so only the end of input stops it.
    /// </summary>
    private void ParseOperations(TokenType type)
    {
        int key = 7;
        string opString;
        TokenType nextType;
        while ((nextType = this.NextToken()) != TokenType.Eof)
        {
            // An exception while handling one token is caught and ignored, including the EndArray
            // throw below and any throw from ParseInlineImage, so only that token is skipped.
            try
            {
                if (nextType == type)
                    return;
                switch (nextType)
                {
                    // Operand tokens are stored as their raw text; parsing into numbers happens
                    // only in ParseInlineImage.
                    case TokenType.Integer:
                    case TokenType.Real:
                    case TokenType.String:
                    case TokenType.HexString:
                    case TokenType.UnicodeString:
                    case TokenType.UnicodeHexString:
                    case TokenType.Name:
                        this.operands.Add(this.tokenText.ToString());
                        break;
                    case TokenType.Operator:
                        opString = this.tokenText.ToString();
                        // On a match, the pending operation is recorded first, then
                        // ReadUntilEndImage adds a second operation built from the raw characters.
                        if (opString == PdfNamedAction.b("", key))
                        {
                            this.AddOperation();
                            this.operands.Clear();
                            this.ReadUntilEndImage();
                        }
                        else if (opString == PdfNamedAction.b("", key))
                        {
                            // The argument runs before the body of AddOperation, so the
                            // source-text operand that ParseInlineImage adds is part of this
                            // operation.
                            this.AddOperation(opString, this.ParseInlineImage());
                            this.operands.Clear();
                        }
                        else if (opString == PdfNamedAction.b("", key))
                        {
                            this.AddOperation();
                            this.operands.Clear();
                        }
                        else if (opString == PdfNamedAction.b("", key) && (this.lexer.kzw() == '0' || this.lexer.kzw() == '1'))
                        {
                            // A following '0' or '1' is appended to the operator name and
                            // consumed; for example, an operator followed by '1' is recorded as
                            // its name plus "1".
                            this.tokenText.Append(this.lexer.kzw());
                            this.AddOperation();
                            this.operands.Clear();
                            this.lexer.kzz();
                        }
                        else
                        {
                            this.AddOperation();
                            this.operands.Clear();
                        }
                        break;
                    case TokenType.EndArray:
                        throw new InvalidOperationException("Unbalanced ']' - invalid content stream.");
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Reads one dictionary value token. Unlike ParseOperations, it also stores Operator tokens;
    /// other types add nothing and leave operands empty.
    /// </summary>
    private TokenType ReadOperand()
    {
        int key = 17;
        TokenType tb = this.NextToken();
        switch (tb)
        {
            case TokenType.Integer:
            case TokenType.Real:
            case TokenType.String:
            case TokenType.HexString:
            case TokenType.UnicodeString:
            case TokenType.UnicodeHexString:
            case TokenType.Name:
            case TokenType.Operator:
                this.operands.Add(this.tokenText.ToString());
                break;
            case TokenType.EndArray:
                throw new InvalidOperationException(PdfNamedAction.b("", key));
        }
        return tb;
    }

    /// <summary>
    /// 解析内联图像的字典和数据
    /// </summary>
    private PdfStream ParseInlineImage()
    {
        // Reads pairs until the closing operator, renames some keys, and stores each value by
        // type. It then reads the raw bytes and adds the source text from start to end as an
        // operand.
        int key = 5;
        // Start position of the span that is copied into the operand at the end.
        var ms = this.lexer.ᜑ();
        PdfDictionary2 model = new PdfStream();
        string operatorName;
        while (true)
        {
            TokenType type = this.NextToken();
            if (type == TokenType.Operator && this.tokenText.ToString().Equals(PdfNamedAction.b("", key)))
                break;
            // A substring is removed from the key, and the chain below maps some key names to
            // others; the first match wins.
            operatorName = this.tokenText.ToString().Replace(PdfNamedAction.b("", key), string.Empty);
            if (operatorName.Equals(PdfNamedAction.b("", key)))
                operatorName = PdfNamedAction.b("", key);
            else if (operatorName.Equals(PdfNamedAction.b("", key)))
                operatorName = PdfNamedAction.b("", key);
            else if (operatorName.Equals(PdfNamedAction.b("", key)))
                operatorName = PdfNamedAction.b("", key);
            else if (operatorName.Equals(PdfNamedAction.b("", key)))
                operatorName = PdfNamedAction.b("", key);
            else if (operatorName.Equals(PdfNamedAction.b("", key)))
                operatorName = PdfNamedAction.b("", key);
            else if (operatorName.Equals(PdfNamedAction.b("", key)))
                operatorName = PdfNamedAction.b("", key);
            else if (operatorName.Equals(PdfNamedAction.b("", key)))
                operatorName = PdfNamedAction.b("", key);
            else if (operatorName.Equals(PdfNamedAction.b("", key)))
                operatorName = PdfNamedAction.b("", key);
            else if (operatorName.Equals(PdfNamedAction.b("", key)))
                operatorName = PdfNamedAction.b("", key);
            // The value type picks the setter: "8" as Integer becomes SetInt(8). An int.Parse
            // overflow such as "99999999999" throws and is caught in ParseOperations.
            TokenType valueType = this.ReadOperand();
            // If ReadOperand stored nothing, no entry is written for this key.
            if (this.operands.Count > 0)
            {
                if (valueType == TokenType.String)
                    model.SetString(operatorName, this.operands[0]);
                else if (valueType == TokenType.Integer)
                    model.SetInt(operatorName, int.Parse(this.operands[0]));
                else if (valueType == TokenType.Real)
                    model.SetFloat(operatorName, float.Parse(this.operands[0]));
                else
                    model.SetString(operatorName, this.operands[0]);
            }
            this.operands.Clear();
        }

        // When this entry's text passes bool.TryParse ("true" or "false" in any case), a
        // two-number array defaulting to [0, 1] is stored under another key.
        sprᴔ current = model.GetStringEntry(PdfNamedAction.b("", key));
        bool isMask;
        if (current != null && bool.TryParse(current.ᜆ(), out isMask))
        {
            double[] trm = new double[2];
            trm[1] = 1d;
            sprỶ item = model.ᜈ(PdfNamedAction.b("", key));
            if (item is PdfArray)
            {
                trm[0] = ((item as PdfArray).ᜂ(0) as sprỘ).ᜂ();
                trm[1] = ((item as PdfArray).ᜂ(1) as sprỘ).ᜂ();
            }
            else if (item is sprᴔ)
            {
                // After the brackets are trimmed, exactly two space-separated parts are required,
                // or the defaults stay. A part that fails TryParse sets its slot to 0.
                string[] matrixArr = (item as sprᴔ).ᜆ().TrimStart(new char[] { '[' }).TrimEnd(new char[] { ']' }).Replace(PdfNamedAction.b("", key), PdfNamedAction.b("", key)).Trim().Split(new char[] { ' ' });
                if (matrixArr.Length == 2)
                {
                    double.TryParse(matrixArr[0], out trm[0]);
                    double.TryParse(matrixArr[1], out trm[1]);
                }
            }
            model.AddItems(PdfNamedAction.b("", key), new sprỶ[] { new PdfArray(trm) });
        }

        // The data is attached only when it is not empty; the lexer has now moved past the end
        // marker.
        byte[] inlineBytes = this.ReadInlineImageBytes();
        if (inlineBytes.Length > 0)
            (model as PdfStream).ᜀ(inlineBytes);

        // Every byte from the start position up to the current position becomes a char, so the
        // operand holds the dictionary and data as source text.
        int inlineEndIndex = this.lexer.ᜑ();
        var sb = new StringBuilder();
        for (int s = ms; s < inlineEndIndex; s++)
        {
            sb.Append((char)this.lexer.ᜐ()[s]);
        }
        this.operands.Add(sb.ToString());
        return model as PdfStream;
    }

    /// <summary>
    /// 解析bytes中的操作对象
    /// </summary>
    public OperationCollector Parse()
    {
        // Runs to the end of the input; content is cleared afterwards, so ConfirmImageEnd would
        // rebuild it.
        this.ParseOperations(TokenType.Eof);
        this.content = "";
        return this.operations;
    }

    static ContentParser()
    {
        // Runs once before the type is first used and fills the list of names checked during the
        // image-end lookahead.
        int key = 16;
        operatorNames = new string[] {
            PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key),
            PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key),
            PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key),
            PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key),
            PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key),
            PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key),
            PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key),
            PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key),
            PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key),
            PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key),
            PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key),
            PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key),
            PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key),
            PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key),
            PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key),
            PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key)
        };
    }
}
