using System;
using System.Text;
using System.Collections.Generic;
using LanvoDex.General.Render.Decode;
using LanvoDex.General.Render.PdfElement;
using LanvoDex.General.Render.SpireIO;
using LanvoDex.General.Render.Fonts;
using LanvoDex.General.Render.PageDom;

internal class ContentStreamParser
{
    /// <summary>
    /// Wraps the bytes in a tokenizer and keeps a reference to its TextBuffer, so tokenText always
    /// holds the text of the most recent token.
    /// </summary>
    public ContentStreamParser(byte[] A_0)
    {
        this.tokenizer = new PdfTokenizer(A_0);
        tokenText = this.tokenizer.TextBuffer;
        operators = new OperatorCollection();
    }

    private void SkipToImageEnd()
    {
        while (true)
        {
            char a = this.tokenizer.Advance();
            if (a != 'E')
            {
                operands.Add(a.ToString());
                continue;
            }
            char b = this.tokenizer.Advance();
            if (b != 'I')
            {
                operands.Add(a.ToString());
                operands.Add(b.ToString());
                continue;
            }
            // tokenText is the tokenizer's buffer, so it is rewritten here before AddOperator
            // reads it.
            this.tokenText.Length = 0;
            this.tokenText.Append(a);
            this.tokenText.Append(b);
            this.AddOperator();
            this.operands.Clear();
            // Steps past the character after the I, so the next NextToken starts beyond it.
            b = this.tokenizer.Advance();
            return;
        }
    }

    /// <summary>
    /// NUL, CR, LF, space and tab count as separators around the end-of-data marker.
    /// </summary>
    private bool IsWhitespace(char A_0)
    {
        return A_0 == '\0' || A_0 == '\r' || A_0 == '\n' || A_0 == ' ' || A_0 == '\t';
    }

    private void FinishImageData(List<byte> A_0, char A_1, char A_2, ref int A_3)
    {
        // The input is decoded to ASCII once and cached in sourceText; ASCII maps each byte to one
        // char, so the LastIndexOf offset lines up with tokenizer.Position. On a later call in the
        // same parse, sourceText is already set and A_3 keeps the caller's -1, so the token check
        // below is skipped.
        if (string.IsNullOrEmpty(this.sourceText))
        {
            this.sourceText = Encoding.ASCII.GetString(this.tokenizer.InputBytes);
            A_3 = this.sourceText.LastIndexOf(MatrixHelper.mij(19));
        }

        // Saves the tokenizer state so the tokens peeked below can be undone.
        char lookahead = this.tokenizer.LookaheadChar;
        bool booleanValue = true;
        int position = this.tokenizer.Position;
        this.tokenizer.Advance();

        // The next three tokens are checked only before the cached offset. A None token, or an
        // operator missing from operatorNames, means the marker lies inside the image data.
        if (position < A_3)
        {
            int num = 3;
            for (int i = 0; i < num; i++)
            {
                LanvoDex.General.Render.PdfElement.TokenType tokenType = this.NextToken();
                if (tokenType == LanvoDex.General.Render.PdfElement.TokenType.None)
                {
                    booleanValue = false;
                    break;
                }
                if (tokenType == LanvoDex.General.Render.PdfElement.TokenType.Operator
                    && Array.IndexOf<string>(operatorNames, this.tokenizer.TextBuffer.ToString()) < 0)
                {
                    booleanValue = false;
                    break;
                }
            }
        }

        // Restores the saved state with CurrentChar set to the I, so scanning resumes as if
        // nothing had been peeked.
        this.tokenizer.CurrentChar = A_1;
        this.tokenizer.LookaheadChar = lookahead;
        this.tokenizer.Position = position;

        if (!booleanValue)
        {
            A_0.Add((byte)A_2);
            A_0.Add((byte)A_1);
            return;
        }

        // Accepted marker: tokenText is set to the two marker characters and the tokenizer moves
        // past the I.
        this.tokenText.Length = 0;
        this.tokenText.Append(A_2);
        this.tokenText.Append(A_1);
        A_1 = this.tokenizer.Advance();
        // Drops the last data byte when MatrixHelper.mig accepts it. This reads the final byte, so
        // an empty A_0 throws ArgumentOutOfRangeException, which reaches the catch in Parse.
        if (MatrixHelper.mig((int)A_0[A_0.Count - 1]))
        {
            A_0.RemoveAt(A_0.Count - 1);
        }
    }

    private byte[] ReadImageData()
    {
        List<byte> list = new List<byte>();
        // num starts at -1 and is set by FinishImageData on its first call in a parse.
        int num = -1;
        // Starting with a space means an EI at the very start of the data counts as preceded by
        // whitespace.
        char c = ' ';
        // When the current character is CR, one extra character is consumed before copying begins.
        if (this.tokenizer.CurrentChar == '\r')
        {
            this.tokenizer.Advance();
        }
        while (true)
        {
            char previous = c;
            c = this.tokenizer.Advance();
            if (c != 'E')
            {
                // Characters are cast to byte, keeping only the low eight bits.
                list.Add((byte)c);
                continue;
            }
            char a = this.tokenizer.Advance();
            if (a != 'I' || !this.IsWhitespace(this.tokenizer.LookaheadChar))
            {
                list.Add((byte)c);
                list.Add((byte)a);
                continue;
            }
            // Example: for data "xyz EI" the byte before E is a space, so the pair is checked at
            // once; for "xyzEI Q" it is not, and the pair is accepted only because Q follows.
            if (this.IsWhitespace(previous) || this.tokenizer.Position + 1 >= this.tokenizer.InputBytes.Length)
            {
                this.FinishImageData(list, a, c, ref num);
                return list.ToArray();
            }
            char following = this.tokenizer.Advance();
            if (this.tokenizer.LookaheadChar != 'Q')
            {
                list.Add((byte)c);
                list.Add((byte)a);
                continue;
            }
            this.tokenizer.LookaheadChar = following;
            this.tokenizer.CurrentChar = a;
            this.tokenizer.Position = this.tokenizer.Position - 1;
            this.FinishImageData(list, a, c, ref num);
            return list.ToArray();
        }
    }


    /// <summary>
    /// Records the operator named by the current tokenText with a copy of the pending operands.
    /// Because ToArray copies, the clear that callers do afterwards does not change the recorded
    /// operator.
    /// </summary>
    private void AddOperator()
    {
        string imageoperation = tokenText.ToString();
        ContentOperator tokentobkfail = new ContentOperator(imageoperation, operands.ToArray());
        operators.Add(tokentobkfail);
    }

    /// <summary>
    /// Same as above, but with an explicit name and the inline image stream attached. When called
    /// from Parse, operands hold the single raw-text entry added at the end of ReadInlineImage.
    /// </summary>
    private void AddOperator(string A_0, PdfStream A_1)
    {

        string imageoperation = A_0;
        ContentOperator tokentobkfail = new ContentOperator(imageoperation, operands.ToArray(), A_1);
        operators.Add(tokentobkfail);
    }



    /// <summary>
    /// Since tokenText shares the tokenizer buffer, the token's text can be read through tokenText
    /// after this returns.
    /// </summary>
    private LanvoDex.General.Render.PdfElement.TokenType NextToken()
    {
        return this.tokenizer.NextToken();
    }

    /// <summary>
    /// Reads tokens until end of input or until a token of type A_0 appears, collecting operand
    /// text and recording it at each operator. ParseOperations passes Eof, so only end of input
    /// stops it.
    /// </summary>
    private void Parse(LanvoDex.General.Render.PdfElement.TokenType A_0)
    {
        string text = null;
        int num = 10;
        LanvoDex.General.Render.PdfElement.TokenType tokenType2;

        while ((tokenType2 = this.NextToken()) != LanvoDex.General.Render.PdfElement.TokenType.Eof)
        {
            // Any exception while handling a token is swallowed and the loop moves on to the next
            // token, without clearing operands already collected. This covers the EndArray throw
            // below and a failed number parse inside ReadInlineImage.
            try
            {
                if (tokenType2 == A_0)
                {
                    return;
                }
                // Token types not listed here are passed over.
                switch (tokenType2)
                {
                    case LanvoDex.General.Render.PdfElement.TokenType.Integer:
                    case LanvoDex.General.Render.PdfElement.TokenType.Real:
                    case LanvoDex.General.Render.PdfElement.TokenType.String:
                    case LanvoDex.General.Render.PdfElement.TokenType.HexString:
                    case LanvoDex.General.Render.PdfElement.TokenType.UnicodeString:
                    case LanvoDex.General.Render.PdfElement.TokenType.UnicodeHexString:
                    case LanvoDex.General.Render.PdfElement.TokenType.Name:
                        this.operands.Add(this.tokenText.ToString());
                        break;
                    case LanvoDex.General.Render.PdfElement.TokenType.Operator:
                        text = this.tokenText.ToString();
                        // Three operator-name checks get special handling. One switches to raw
                        // skipping through SkipToImageEnd, one reads an inline image with its
                        // data, and one takes a following 0 or 1 character into the operator name
                        // before recording it.
                        if (text == MatrixHelper.mij(num))
                        {
                            this.AddOperator();
                            this.operands.Clear();
                            this.SkipToImageEnd();
                        }
                        else if (text == MatrixHelper.mij(num))
                        {
                            // The name comes from text, read before ReadInlineImage runs, because
                            // that call rewrites tokenText.
                            this.AddOperator(text, this.ReadInlineImage());
                            this.operands.Clear();
                        }
                        else if (text == MatrixHelper.mij(num)
                            && (this.tokenizer.CurrentChar == '0' || this.tokenizer.CurrentChar == '1'))
                        {
                            this.tokenText.Append(this.tokenizer.CurrentChar);
                            this.AddOperator();
                            this.operands.Clear();
                            // Moves past the absorbed digit so it is not read again as a number
                            // token.
                            this.tokenizer.Advance();
                        }
                        else
                        {
                            this.AddOperator();
                            this.operands.Clear();
                        }
                        break;
                    // EndArray between operators throws and is caught just below, so the token is
                    // dropped.
                    case LanvoDex.General.Render.PdfElement.TokenType.EndArray:
                        throw new InvalidOperationException(MatrixHelper.mij(num));
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Reads one value token after an inline-image key and stores its text as the only operand.
    /// Unlike Parse, this also keeps Operator tokens, so bare-word values are stored as text. The
    /// type is returned so ReadInlineImage can choose the setter; EndArray throws up to Parse.
    /// </summary>
    private LanvoDex.General.Render.PdfElement.TokenType ReadOperand()
    {
        LanvoDex.General.Render.PdfElement.TokenType tokenType = this.NextToken();
        switch (tokenType)
        {
            case LanvoDex.General.Render.PdfElement.TokenType.Integer:
            case LanvoDex.General.Render.PdfElement.TokenType.Real:
            case LanvoDex.General.Render.PdfElement.TokenType.String:
            case LanvoDex.General.Render.PdfElement.TokenType.HexString:
            case LanvoDex.General.Render.PdfElement.TokenType.UnicodeString:
            case LanvoDex.General.Render.PdfElement.TokenType.UnicodeHexString:
            case LanvoDex.General.Render.PdfElement.TokenType.Name:
            case LanvoDex.General.Render.PdfElement.TokenType.Operator:
                this.operands.Add(this.tokenText.ToString());
                break;
            case LanvoDex.General.Render.PdfElement.TokenType.EndArray:
                throw new InvalidOperationException(MatrixHelper.mij(7));
        }
        return tokenType;
    }

    /// <summary>
    /// Builds the inline image dictionary from key/value token pairs until the dictionary-ending
    /// operator. It then reads the raw data and records everything from the start position to the
    /// end as one operand string.
    /// </summary>
    private PdfStream ReadInlineImage()
    {
        // Start offset for the raw-text operand built at the end.
        int num = this.tokenizer.Position;
        PdfObjectDictionary nwh = new PdfStream();
        string text = null;
        while (true)
        {
            LanvoDex.General.Render.PdfElement.TokenType tokenType = this.NextToken();
            if (tokenType == LanvoDex.General.Render.PdfElement.TokenType.Operator
                && this.tokenText.ToString().Equals(MatrixHelper.mij(5)))
            {
                break;
            }

            // One substring is removed from the key text, then the comparisons below may replace
            // it with another key before it is stored.
            text = this.tokenText.ToString().Replace(MatrixHelper.mij(5), string.Empty);
            if (text.Equals(MatrixHelper.mij(5)))
            {
                text = MatrixHelper.mij(5);
            }
            else if (text.Equals(MatrixHelper.mij(5)))
            {
                text = MatrixHelper.mij(5);
            }
            else if (text.Equals(MatrixHelper.mij(5)))
            {
                text = MatrixHelper.mij(5);
            }
            else if (text.Equals(MatrixHelper.mij(5)))
            {
                text = MatrixHelper.mij(5);
            }
            else if (text.Equals(MatrixHelper.mij(5)))
            {
                text = MatrixHelper.mij(5);
            }
            else if (text.Equals(MatrixHelper.mij(5)))
            {
                text = MatrixHelper.mij(5);
            }
            else if (text.Equals(MatrixHelper.mij(5)))
            {
                text = MatrixHelper.mij(5);
            }
            else if (text.Equals(MatrixHelper.mij(5)))
            {
                text = MatrixHelper.mij(5);
            }
            else if (text.Equals(MatrixHelper.mij(5)))
            {
                text = MatrixHelper.mij(5);
            }

            // Each key consumes exactly one value token. The value's type chooses text, integer or
            // float storage, and any other type is stored as text. A value that int.Parse or
            // float.Parse rejects throws, which Parse catches, abandoning this image.
            LanvoDex.General.Render.PdfElement.TokenType tokenType2 = this.ReadOperand();
            if (this.operands.Count > 0)
            {
                if (tokenType2 == LanvoDex.General.Render.PdfElement.TokenType.String)
                {
                    nwh.SetText(text, this.operands[0]);
                }
                else if (tokenType2 == LanvoDex.General.Render.PdfElement.TokenType.Integer)
                {
                    nwh.SetInteger(text, int.Parse(this.operands[0]));
                }
                else if (tokenType2 == LanvoDex.General.Render.PdfElement.TokenType.Real)
                {
                    nwh.SetFloat(text, float.Parse(this.operands[0]));
                }
                else
                {
                    nwh.SetText(text, this.operands[0]);
                }
            }
            // Clears the value so the next key starts with an empty list.
            this.operands.Clear();
        }

        // When one entry's text parses as a boolean, whether true or false, another entry is
        // normalised into a two-number array that defaults to 0 and 1.
        PdfString imageMask = nwh.GetText(MatrixHelper.mij(5));
        bool isImageMask;
        if (imageMask != null && bool.TryParse(imageMask.GetText(), out isImageMask))
        {
            double[] array = new double[2];
            array[1] = 1d;
            IEnabledState ajol = nwh.izy(MatrixHelper.mij(5));
            if (ajol is PdfArray2)
            {
                // Array form: the first two elements are read as numbers.
                array[0] = ((ajol as PdfArray2).akro(0) as PdfNumber).FloatValue;
                array[1] = ((ajol as PdfArray2).akro(1) as PdfNumber).FloatValue;
            }
            else if (ajol is PdfString)
            {
                // String form: brackets are trimmed, the text is normalised and split on spaces,
                // and only exactly two parts are used. "[1 0]" becomes "1 0" and then {1, 0}; a
                // part that fails double.TryParse becomes 0.
                string text2 = (ajol as PdfString).GetText();
                string text3 = text2.TrimStart(new char[] { '[' });
                text2 = text3.TrimEnd(new char[] { ']' });
                text2 = text2.Replace(MatrixHelper.mij(5), MatrixHelper.mij(5));
                text2 = text2.Trim();
                string[] array3 = text2.Split(new char[] { ' ' });
                if (array3.Length == 2)
                {
                    double.TryParse(array3[0], out array[0]);
                    double.TryParse(array3[1], out array[1]);
                }
            }
            PdfArray2 decode = new PdfArray2(array);
            nwh.SetArray(MatrixHelper.mij(5), new IEnabledState[] { decode });
        }

        // The data is read after the dictionary because ReadImageData starts at the tokenizer's
        // current position; empty data leaves the stream without bytes.
        byte[] array4 = this.ReadImageData();
        if (array4.Length > 0)
        {
            (nwh as PdfStream).WriteBytes(array4);
        }
        array4 = null;

        // Every byte from the start offset to the position after the end marker is copied into a
        // string, one char per byte, which becomes the only operand of the recorded operator.
        int num3 = this.tokenizer.Position;
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = num; i < num3; i++)
        {
            stringBuilder.Append((char)this.tokenizer.InputBytes[i]);
        }
        this.operands.Add(stringBuilder.ToString());
        return nwh as PdfStream;
    }

    /// <summary>
    /// Parses the whole input, then resets sourceText to an empty string. string.IsNullOrEmpty
    /// treats that like null, so the ASCII copy is rebuilt if FinishImageData runs again.
    /// </summary>
    public OperatorCollection ParseOperations()
    {
        this.Parse(LanvoDex.General.Render.PdfElement.TokenType.Eof);
        this.sourceText = "";
        return this.operators;
    }


    /// <summary>
    /// Fills the operator name table that FinishImageData uses to judge whether the tokens after a
    /// candidate end marker are known operators.
    /// </summary>
    static ContentStreamParser()
    {
        ContentStreamParser.operatorNames = new string[]
        {
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4),
            MatrixHelper.mij(4)
        };
    }

    private PdfTokenizer tokenizer;
    /// <summary>
    /// ASCII copy of the whole input, built lazily by FinishImageData.
    /// </summary>
    private string sourceText;
    /// <summary>
    /// Operand texts collected since the last recorded operator.
    /// </summary>
    private List<string> operands = new List<string>();
    /// <summary>
    /// Same StringBuilder as the tokenizer's TextBuffer.
    /// </summary>
    private StringBuilder tokenText;
    /// <summary>
    /// Output collection, filled by both AddOperator overloads.
    /// </summary>
    private OperatorCollection operators;
    private static string[] operatorNames;
}
