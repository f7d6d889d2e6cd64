/*
 * Turns a content stream's bytes into an ordered list of operations. ParseOperations drives
 * ParseUntil, which pulls tokens from the lexer, collects number, string and name token texts in
 * the operands list, and on each operator records a ContentOperation2 from the token text and
 * those operands, then clears the list. Two encoded operator names take special paths: one scans
 * raw characters with ReadUntilImageEnd, the other builds a stream through ReadInlineImage, which
 * reads key/value pairs with ReadOperand and then raw bytes with ReadImageBytes and CheckImageEnd.
 * The operands list and token builder are reused by all these methods, so each path clears
 * operands after recording.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LanvoDex.General.Render;

internal class ContentStreamParser
{
    private readonly ContentLexer lexer;
    /// <summary>
    /// Text form of the lexer's buffer from vbp, filled on the first CheckImageEnd call and set
    /// back to empty by ParseOperations, so a later check builds it again.
    /// </summary>
    private string content;
    /// <summary>
    /// Builder returned by lexer.vci(); after each NextToken call the code reads it as that token's
    /// text, and the image-ending paths overwrite it with the two end characters before an
    /// operation is recorded.
    /// </summary>
    private readonly StringBuilder token;
    /// <summary>
    /// Receives every recorded operation in order and is never cleared; ParseOperations returns
    /// this same instance.
    /// </summary>
    private readonly ClipRegion operations;
    /// <summary>
    /// Names CheckImageEnd accepts when it looks ahead past a possible end pair; an operator token
    /// outside this list means the pair was image data.
    /// </summary>
    private static string[] operators = new string[] { "b", "B", "bdc", "BDC", "bi", "BI", "bmc", "BMC", "bt", "BT", "BX",
                                         "c", "cm", "cs", "CS", "d", "d0", "d1", "Do", "DP", "EI", "EMC", "ET", "EX",
                                         "f", "F", "f*", "g", "G", "gs", "h", "i", "ID", "j", "J", "k", "K", "l", "m",
                                         "M", "MP", "n", "q", "Q", "re", "rg", "RG", "ri", "s", "S", "sc", "SC", "scn",
                                         "SCN", "sh", "T*", "Tc", "Td", "TD", "Tf", "Tj", "TJ", "TL", "Tm", "Tr", "Ts",
                                         "Tw", "Tz", "v", "w", "W", "W*", "y", "\"", "'"};
    /// <summary>
    /// Pending operand texts for the next operation; the image paths also use it as scratch space.
    /// </summary>
    private readonly List<string> operands = new List<string>();
    /// <summary>
    /// Only the lexer is built here; nothing is parsed until ParseOperations runs.
    /// </summary>
    public ContentStreamParser(byte[] data)
    {
        lexer = new ContentLexer(data);
        token = lexer.vci();
        operations = new ClipRegion();
    }
    /// <summary>
    /// Stores each raw character as its own operand until an 'E' directly followed by 'I', then
    /// records that pair as the operation. Example: xEyEI stores x, then E and y, then records EI
    /// with operands x, E, y. The character after a lone 'E' is consumed with it, so in EEI the
    /// second 'E' is never tested as a start and no end is found there.
    /// </summary>
    private void ReadUntilImageEnd()
    {
        char next = '\0';
        while (true)
        {
            char current = lexer.vcd();
            if (current != 'E')
            {
                operands.Add(current.ToString());
                continue;
            }

            next = lexer.vcd();
            if (next != 'I')
            {
                operands.Add(current.ToString());
                operands.Add(next.ToString());
                continue;
            }

            token.Length = 0;
            token.Append(current);
            token.Append(next);
            AddOperation();
            operands.Clear();
            // The character after the pair is read and dropped before control returns to
            // ParseUntil.
            next = lexer.vcd();
            return;
        }
    }
    private bool IsWhitespace(char c)
    {
        // NUL, space, carriage return, line feed and tab count; form feed does not.
        return c == 0 || c == 32 || c == 13 || c == 10 || c == 9;
    }
    /// <summary>
    /// Decides whether previous and last end the image by looking ahead up to three tokens, then
    /// hands the saved last character, peeked character and position back to the lexer through vbr,
    /// vbt and vbo. A None token or an operator outside operators rejects the end, and both
    /// characters are added to data as image bytes. Otherwise they become the token text, one more
    /// character is read, and a final data byte that BitmapComposer.mzo accepts is removed.
    /// </summary>
    private void CheckImageEnd(List<byte> data, char last, char previous, ref int contentEnd)
    {
        if (string.IsNullOrEmpty(content))
        {
            content = Encoding.ASCII.GetString(lexer.vbp());
        }
        // Last index of an encoded marker in content, or -1 when it is absent.
        contentEnd = content.LastIndexOf(LanvoDex.Actions.PdfNamedAction.b("〡", 11));

        char peeked = lexer.vbs();
        bool isEnd = true;
        int position = lexer.vbn();
        lexer.vcd();
        // position is read once and never updated, so when it is already at or past contentEnd
        // (including contentEnd of -1) no lookahead runs and isEnd stays true.
        for (int i = 0; i < 3 && position < contentEnd; i++)
        {
            LanvoDex.General.Render.PdfElement.TokenType type = NextToken();
            if (type == LanvoDex.General.Render.PdfElement.TokenType.None)
            {
                isEnd = false;
                break;
            }

            if (type == LanvoDex.General.Render.PdfElement.TokenType.Operator && Array.IndexOf(operators, lexer.vci().ToString()) < 0)
            {
                isEnd = false;
                break;
            }
        }
        lexer.vbr(last);
        lexer.vbt(peeked);
        lexer.vbo(position);
        if (!isEnd)
        {
            data.Add((byte)previous);
            data.Add((byte)last);
            return;
        }

        token.Length = 0;
        token.Append(previous);
        token.Append(last);
        lexer.vcd();
        if (BitmapComposer.mzo((int)data[data.Count - 1]))
        {
            data.RemoveAt(data.Count - 1);
        }
    }
    /// <summary>
    /// Collects raw bytes until an 'E','I' pair whose following character, as vbs reports it, is
    /// whitespace, and which is either preceded by whitespace, at the buffer's end, or followed one
    /// character later by 'Q'. Any other pair is kept as data, and CheckImageEnd may still reject
    /// an accepted pair.
    /// </summary>
    private byte[] ReadImageBytes()
    {
        List<byte> data;
        int contentEnd;
        char before, current, next, following;
        data = new List<byte>();
        contentEnd = -1;
        // Starting with a space makes before whitespace on the first pass, so a pair right at the
        // start counts as preceded by whitespace.
        current = ' ';
        // A leading carriage return reported by vbq is consumed so it is not stored as the first
        // data byte.
        if (lexer.vbq() == '\r')
        {
            lexer.vcd();
        }
        while (true)
        {
            before = current;
            current = lexer.vcd();
            if (current != 'E')
            {
                data.Add((byte)current);
                continue;
            }

            next = lexer.vcd();
            if (next != 'I' || !IsWhitespace(lexer.vbs()))
            {
                data.Add((byte)current);
                data.Add((byte)next);
                continue;
            }

            // The end-of-buffer test holds once vbn()+1 reaches the length; with a 100-byte buffer
            // that is vbn() of 99.
            if (IsWhitespace(before) || lexer.vbn() + 1 >= lexer.vbp().Length)
            {
                CheckImageEnd(data, next, current, ref contentEnd);
                return data.ToArray();
            }

            //check if there is an operator after the EI
            following = lexer.vcd();
            // Without whitespace before the pair, one more character is read and the pair counts
            // only if vbs then reports 'Q'.
            if (lexer.vbs() != 'Q')
            {
                data.Add((byte)current);
                data.Add((byte)next);
                continue;
            }

            // Before the final check the lexer gets following, next and a position one back
            // through vbt, vbr and vbo.
            lexer.vbt(following);
            lexer.vbr(next);
            lexer.vbo(lexer.vbn() - 1);
            CheckImageEnd(data, next, current, ref contentEnd);
            return data.ToArray();
        }
    }
    private void AddOperation()
    {
        // ToArray copies operands, so callers can clear the list right after recording.
        ContentOperation2 operation = new ContentOperation2(token.ToString(), operands.ToArray());
        operations.Add(operation);
    }
    private void AddOperation(string name, PdfStream stream)
    {
        ContentOperation2 operation = new ContentOperation2(name, operands.ToArray(), stream);
        operations.Add(operation);
    }
    /// <summary>
    /// Only the type comes back; the token text is read from token.
    /// </summary>
    private LanvoDex.General.Render.PdfElement.TokenType NextToken()
    {
        return lexer.vcf();
    }
    /// <summary>
    /// Stops at Eof or at the requested end type; with Eof as the end, the while condition ends the
    /// loop first.
    /// </summary>
    private void ParseUntil(LanvoDex.General.Render.PdfElement.TokenType end)
    {
        LanvoDex.General.Render.PdfElement.TokenType type;
        while ((type = NextToken()) != LanvoDex.General.Render.PdfElement.TokenType.Eof)
        {
            try
            {
                if (type == end)
                {
                    return;
                }

                switch (type)
                {
                    // Comments and array brackets add no operand.
                    case LanvoDex.General.Render.PdfElement.TokenType.Comment:
                        break;
                    case LanvoDex.General.Render.PdfElement.TokenType.Integer:
                        operands.Add(token.ToString());
                        break;
                    case LanvoDex.General.Render.PdfElement.TokenType.Real:
                        operands.Add(token.ToString());
                        break;
                    case LanvoDex.General.Render.PdfElement.TokenType.String:
                    case LanvoDex.General.Render.PdfElement.TokenType.HexString:
                    case LanvoDex.General.Render.PdfElement.TokenType.UnicodeHexString:
                    case LanvoDex.General.Render.PdfElement.TokenType.UnicodeString:
                        operands.Add(token.ToString());
                        break;
                    case LanvoDex.General.Render.PdfElement.TokenType.Name:
                        operands.Add(token.ToString());
                        break;
                    case LanvoDex.General.Render.PdfElement.TokenType.Operator:
                        // The operator text is compared with encoded names to choose the raw-scan
                        // path, the stream path or a plain recording.
                        string name = token.ToString();
                        if (name == LanvoDex.Actions.PdfNamedAction.b("〱", 19))
                        {
                            AddOperation();
                            operands.Clear();
                            ReadUntilImageEnd();
                        }
                        else if (name == LanvoDex.Actions.PdfNamedAction.b("", 19))
                        {
                            // ReadInlineImage runs before AddOperation copies operands, so the raw
                            // source text it appends is in the recorded operands.
                            AddOperation(name, ReadInlineImage());
                            operands.Clear();
                        }
                        else if (name == LanvoDex.Actions.PdfNamedAction.b("", 19) && (lexer.vbq() == '0' || lexer.vbq() == '1'))
                        {
                            token.Append(lexer.vbq());
                            AddOperation();
                            operands.Clear();
                            lexer.vcd();
                        }
                        else
                        {
                            AddOperation();
                            operands.Clear();
                        }
                        break;
                    case LanvoDex.General.Render.PdfElement.TokenType.BeginArray:
                        break;
                    case LanvoDex.General.Render.PdfElement.TokenType.EndArray:
                        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("〱", 19));
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
    }
    /// <summary>
    /// Reads one value token for ReadInlineImage and returns its type. Unlike ParseUntil, operator
    /// text is also added as an operand, so a bare word still becomes a value; comments and
    /// brackets add nothing, which leaves operands empty and the key unstored.
    /// </summary>
    private LanvoDex.General.Render.PdfElement.TokenType ReadOperand()
    {
        LanvoDex.General.Render.PdfElement.TokenType type = NextToken();
        switch (type)
        {
            case LanvoDex.General.Render.PdfElement.TokenType.Comment:
                return type;
            case LanvoDex.General.Render.PdfElement.TokenType.Integer:
                operands.Add(token.ToString());
                return type;
            case LanvoDex.General.Render.PdfElement.TokenType.Real:
                operands.Add(token.ToString());
                return type;
            case LanvoDex.General.Render.PdfElement.TokenType.String:
            case LanvoDex.General.Render.PdfElement.TokenType.HexString:
            case LanvoDex.General.Render.PdfElement.TokenType.UnicodeHexString:
            case LanvoDex.General.Render.PdfElement.TokenType.UnicodeString:
                operands.Add(token.ToString());
                return type;
            case LanvoDex.General.Render.PdfElement.TokenType.Name:
                operands.Add(token.ToString());
                return type;
            case LanvoDex.General.Render.PdfElement.TokenType.Operator:
                operands.Add(token.ToString());
                return type;
            case LanvoDex.General.Render.PdfElement.TokenType.BeginArray:
                return type;
            case LanvoDex.General.Render.PdfElement.TokenType.EndArray:
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("〪", 19));
            default:
                return type;
        }
    }
    /// <summary>
    /// Builds the stream: records the start position, reads key/value pairs until an operator equal
    /// to an encoded name, may replace the key after up to nine encoded comparisons, stores
    /// integers and reals as numbers and other values as strings, adjusts one flag entry, attaches
    /// the image bytes and finally appends the raw source text as an operand.
    /// </summary>
    private PdfStream ReadInlineImage()
    {
        int start = lexer.vbn();
        PdfDictionary dictionary = new PdfStream();
        while (true)
        {
            LanvoDex.General.Render.PdfElement.TokenType type = NextToken();
            if (type == LanvoDex.General.Render.PdfElement.TokenType.Operator && token.ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("〴", 3)))
            {
                break;
            }

            // An encoded substring is removed from each key before the comparisons, so stored keys
            // lack it.
            string key = token.ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("〡", 3), string.Empty);
            if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 3)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 3);
            }
            else if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 3)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 3);
            }
            else if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 3)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 3);
            }
            else if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 3)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 3);
            }
            else if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 3)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 3);
            }
            else if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 3)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 3);
            }
            else if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 3)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 3);
            }
            else if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 3)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 3);
            }
            else if (key.Equals(LanvoDex.Actions.PdfNamedAction.b("", 3)))
            {
                key = LanvoDex.Actions.PdfNamedAction.b("", 3);
            }

            LanvoDex.General.Render.PdfElement.TokenType valueType = ReadOperand();
            // Only the first operand is used as the value.
            if (operands.Count > 0)
            {
                if (valueType == LanvoDex.General.Render.PdfElement.TokenType.Integer)
                {
                    // int.Parse uses the current culture and throws OverflowException for values
                    // beyond int, such as 3000000000.
                    dictionary.jrl(key, int.Parse(operands[0]));
                }
                else if (valueType == LanvoDex.General.Render.PdfElement.TokenType.Real)
                {
                    dictionary.jrl(key, float.Parse(operands[0], CultureInfo.InvariantCulture));
                }
                else
                {
                    dictionary.__n35135aaa6cc23891b40cb3f3(key, operands[0]);
                }
            }

            operands.Clear();
        }

        // The branch runs when the flag parses as either true or false; it builds a two-number
        // array defaulting to 0 and 1 and stores it under an encoded key.
        PdfStringObject imageMask = dictionary.jsa(LanvoDex.Actions.PdfNamedAction.b("〲", 3));
        bool isMask;
        if (imageMask != null && bool.TryParse(imageMask.Value, out isMask))
        {
            double[] decode = new double[] { 0d, 1d };
            IVisibility current = dictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", 3));
            if (current is PdfArray)
            {
                // An existing array entry supplies its first two numbers.
                decode[0] = ((current as PdfArray).aown(0) as PdfNumber).admg();
                decode[1] = ((current as PdfArray).aown(1) as PdfNumber).admg();
            }
            else if (current is PdfStringObject)
            {
                string[] values = (current as PdfStringObject).Value.TrimStart(new[] { '[' }).TrimEnd(new[] { ']' }).Replace(LanvoDex.Actions.PdfNamedAction.b("〡", 3), LanvoDex.Actions.PdfNamedAction.b(
                    "〡", 3)).Trim().Split(new[] { ' ' });
                // The trimmed string must split on single spaces into exactly two parts; a part
                // that fails TryParse becomes 0, because TryParse writes 0 on failure.
                if (values.Length == 2)
                {
                    double.TryParse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out decode[0]);
                    double.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out decode[1]);
                }
            }

            PdfArray range = new PdfArray(decode);
            dictionary.jrl(LanvoDex.Actions.PdfNamedAction.b("", 3), new IVisibility[] { range });
        }

        // Bytes are attached through soh only when at least one byte was read.
        byte[] imageData = ReadImageBytes();
        if (imageData.Length > 0)
        {
            ((PdfStream)dictionary).soh(imageData);
        }

        // Every byte from start to the position after the image is copied into one string, one
        // character per byte.
        int end = lexer.vbn();
        StringBuilder raw = new StringBuilder();
        for (int i = start; i < end; i++)
        {
            raw.Append((char)lexer.vbp()[i]);
        }

        operands.Add(raw.ToString());
        return dictionary as PdfStream;
    }
    /// <summary>
    /// Parses to Eof, empties content and returns the accumulated operations.
    /// </summary>
    public ClipRegion ParseOperations()
    {
        ParseUntil(LanvoDex.General.Render.PdfElement.TokenType.Eof);
        content = "";
        return operations;
    }
}
