/*
 * Turns a content byte array into a ContentElementList of ContentOperation entries: value tokens
 * pile up in the shared operands list until an operator token closes them into one operation.
 * ParseOperations drives ParseContent to Eof, and some operators switch into inline-image
 * handling. ReadInlineImageData gathers single chars up to an "EI" pair.
 * ParseInlineImageDictionary reads key/value pairs into a PdfStream, then ReadInlineImageBytes
 * collects raw bytes until an end candidate that CheckInlineImageEnd tests with up to three
 * lookahead tokens. The methods share the lexer, the token builder, the operands list and the
 * lazily built contentText, and each caller must clear operands after recording an operation.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Render;

internal class ContentStreamParser
{
    /// <summary>
    /// The lexer is created over the bytes given to the constructor and is shared by every method.
    /// All reads, lookahead and position moves go through it.
    /// </summary>
    private ContentLexer lexer;
    private string contentText;
    /// <summary>
    /// The builder from lexer.vtz(), taken once at construction. The code reads it after each
    /// NextToken as the text of the token just read, and overwrites it itself to build "EI".
    /// </summary>
    private StringBuilder token;
    /// <summary>
    /// Pending operand texts for the next operation. AddOperation copies them with ToArray, so
    /// callers clear the list after each operation.
    /// </summary>
    private List<string> operands = new List<string>();
    /// <summary>
    /// The result list, filled in token order and returned by ParseOperations.
    /// </summary>
    private ContentElementList operations;
    /// <summary>
    /// A static table of operator texts. CheckInlineImageEnd accepts a lookahead operator token
    /// only if its text is in this table.
    /// </summary>
    private static string[] operators;

    public ContentStreamParser(byte[] contentBytes)
    {
        lexer = new ContentLexer(contentBytes);
        token = lexer.vtz();
        operations = new ContentElementList();
    }

    /// <summary>
    /// Fills the operators table once per type, with every entry produced by PdfNamedAction.b with
    /// key 16.
    /// </summary>
    static ContentStreamParser()
    {
        int key = 16;
        operators = new string[]
        {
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

    /// <summary>
    /// Stores each char from vtu as its own one-char operand until an 'E' is directly followed by
    /// 'I'. It then records an operation whose operator text is "EI" and clears operands. A pair is
    /// checked only right after an 'E', so in "EEI" the second 'E' is stored with the first and the
    /// following 'I' arrives alone; that "EI" is not matched.
    /// </summary>
    private void ReadInlineImageData()
    {
        char b = default(char);
        while (true)
        {
            char a = lexer.vtu();
            if (a != 'E')
            {
                operands.Add(a.ToString());
                continue;
            }

            b = lexer.vtu();
            if (b != 'I')
            {
                operands.Add(a.ToString());
                operands.Add(b.ToString());
                continue;
            }

            token.Length = 0;
            token.Append(a);
            token.Append(b);
            AddOperation();
            operands.Clear();
            b = lexer.vtu();
            return;
        }
    }

    private bool IsWhitespace(char c)
    {
        // Only NUL, CR, LF, space and tab count here.
        return c == '\0' || c == '\r' || c == '\n' || c == ' ' || c == '\t';
    }

    /// <summary>
    /// Decides whether the pair previous='E', current='I' ends the image data. When it does, token
    /// becomes "EI"; otherwise both chars are appended to data. lastEndIndex is passed by ref so
    /// the caller's variable keeps the result, and -1 means it is not computed yet.
    /// </summary>
    private void CheckInlineImageEnd(List<byte> data, char current, char previous, ref int lastEndIndex)
    {
        // contentText is built only once per parse; ParseOperations empties it again.
        if (string.IsNullOrEmpty(contentText))
        {
            contentText = Encoding.ASCII.GetString(lexer.vtg());
        }

        if (lastEndIndex < 0)
        {
            // LastIndexOf gives -1 when the text is not found, and then no position is below it,
            // so the lookahead is skipped.
            lastEndIndex = contentText.LastIndexOf(PdfNamedAction.b("", 6));
        }

        // The char from vtj and the position from vte are saved here and fed back through vti, vtk
        // and vtf below, so the lookahead tokens are not kept as consumed.
        char nextChar = lexer.vtj();
        bool isEnd = true;
        int position = lexer.vte();
        lexer.vtu();
        // Only candidates before lastEndIndex are tested. From there on the pair is accepted
        // without lookahead.
        if (position < lastEndIndex)
        {
            int maxTokens = 3;
            int count = 0;
            // The candidate is rejected when a None token appears within the next three tokens, or
            // an operator whose text is not in the operators table. If all three tokens pass, it
            // is accepted.
            while (count < maxTokens)
            {
                PdfElement.TokenType tokenType = NextToken();
                if (tokenType == PdfElement.TokenType.None)
                {
                    isEnd = false;
                    break;
                }

                if (tokenType == PdfElement.TokenType.Operator
                    && Array.IndexOf<string>(operators, lexer.vtz().ToString()) < 0)
                {
                    isEnd = false;
                    break;
                }

                count++;
            }
        }

        lexer.vti(current);
        lexer.vtk(nextChar);
        lexer.vtf(position);
        if (!isEnd)
        {
            data.Add((byte)previous);
            data.Add((byte)current);
            return;
        }

        token.Length = 0;
        token.Append(previous);
        token.Append(current);
        lexer.vtu();
        // When the last stored data byte satisfies TransformHelper.nqs, that byte is dropped. If
        // data is empty, the index -1 throws ArgumentOutOfRangeException.
        if (TransformHelper.nqs((int)data[data.Count - 1]))
        {
            data.RemoveAt(data.Count - 1);
        }
    }

    /// <summary>
    /// Collects inline image bytes; each char is cast to byte, keeping its low 8 bits. An 'E'
    /// counts as an end candidate only when the next char is 'I' and vtj then yields a whitespace
    /// char.
    /// </summary>
    private byte[] ReadInlineImageBytes()
    {
        var retVal0 = new List<byte>();
        int endOffset = -1;
        char previous;
        char current = ' ';
        char next;
        char afterNext;
        // A leading '\r' is consumed first so it is not stored as data.
        if (lexer.vth() == '\r')
        {
            lexer.vtu();
        }

        while (true)
        {
            previous = current;
            current = lexer.vtu();
            if (current != 'E')
            {
                retVal0.Add((byte)current);
                continue;
            }

            next = lexer.vtu();
            if (next != 'I' || !IsWhitespace(lexer.vtj()))
            {
                retVal0.Add((byte)current);
                retVal0.Add((byte)next);
                continue;
            }

            // The candidate goes straight to CheckInlineImageEnd when the char before 'E' is
            // whitespace or vte()+1 reaches the data length. For example, in "x EI " previous is '
            // ' and this path is taken.
            if (IsWhitespace(previous) || lexer.vte() + 1 >= lexer.vtg().Length)
            {
                CheckInlineImageEnd(retVal0, next, current, ref endOffset);
                return retVal0.ToArray();
            }

            afterNext = lexer.vtu();
            // If the char before 'E' is not whitespace, the candidate is still tried when vtj
            // yields 'Q' after one more char is read. The values and position are first fed back
            // through vtk, vti and vtf, moving the position back by one.
            if (lexer.vtj() == 'Q')
            {
                lexer.vtk(afterNext);
                lexer.vti(next);
                lexer.vtf(lexer.vte() - 1);
                CheckInlineImageEnd(retVal0, next, current, ref endOffset);
                return retVal0.ToArray();
            }

            retVal0.Add((byte)current);
            retVal0.Add((byte)next);
        }
    }

    private void AddOperation()
    {
        // ToArray copies operands, so clearing the list afterwards does not change the stored
        // operation.
        operations.Add(new ContentOperation(token.ToString(), operands.ToArray()));
    }

    private void AddOperation(string op, PdfStream element)
    {
        ContentOperation operation = new ContentOperation(op, operands.ToArray(), element);
        operations.Add(operation);
    }

    private PdfElement.TokenType NextToken()
    {
        return lexer.vtw();
    }

    /// <summary>
    /// Stops early on stopToken and otherwise runs to Eof. Each token is handled inside its own
    /// try, and any exception is swallowed so parsing goes on with the next token. Operands
    /// gathered before a failure are kept and join the next operation.
    /// </summary>
    private void ParseContent(PdfElement.TokenType stopToken)
    {
        string op = null;
        PdfElement.TokenType c;

        while ((c = NextToken()) != PdfElement.TokenType.Eof)
        {
            try
            {
                if (c == stopToken)
                {
                    return;
                }

                switch (c)
                {
                    case PdfElement.TokenType.Integer:
                    case PdfElement.TokenType.Real:
                    case PdfElement.TokenType.String:
                    case PdfElement.TokenType.HexString:
                    case PdfElement.TokenType.UnicodeString:
                    case PdfElement.TokenType.UnicodeHexString:
                    case PdfElement.TokenType.Name:
                        operands.Add(token.ToString());
                        break;
                    case PdfElement.TokenType.Operator:
                        op = token.ToString();
                        // This operator records itself, then the chars that follow are read as one
                        // separate "EI" operation.
                        if (op == PdfNamedAction.b("", 17))
                        {
                            AddOperation();
                            operands.Clear();
                            ReadInlineImageData();
                        }
                        else if (op == "rg")
                        {
                            AddOperation(op, ParseInlineImageDictionary());
                            operands.Clear();
                        }
                        else if (op == PdfNamedAction.b("", 17))
                        {
                            AddOperation();
                            operands.Clear();
                        }
                        else if (op == PdfNamedAction.b("", 17) && (lexer.vth() == '0' || lexer.vth() == '1'))
                        {
                            token.Append(lexer.vth());
                            AddOperation();
                            operands.Clear();
                            lexer.vtu();
                        }
                        else
                        {
                            AddOperation();
                            operands.Clear();
                        }

                        break;
                    case PdfElement.TokenType.EndArray:
                        // The throw is caught just below, so a stray EndArray token is only
                        // skipped.
                        throw new InvalidOperationException(PdfNamedAction.b("", 17));
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Returns the token type so the caller can choose the setter. Value tokens, including
    /// Operator, are appended to operands; other types leave operands as they were.
    /// </summary>
    private PdfElement.TokenType ParseOperand()
    {
        PdfElement.TokenType retVal0 = NextToken();
        switch (retVal0)
        {
            case PdfElement.TokenType.Integer:
            case PdfElement.TokenType.Real:
            case PdfElement.TokenType.String:
            case PdfElement.TokenType.HexString:
            case PdfElement.TokenType.UnicodeString:
            case PdfElement.TokenType.UnicodeHexString:
            case PdfElement.TokenType.Name:
            case PdfElement.TokenType.Operator:
                operands.Add(token.ToString());
                break;
            case PdfElement.TokenType.EndArray:
                throw new InvalidOperationException(PdfNamedAction.b("", 2));
        }

        return retVal0;
    }

    /// <summary>
    /// Reads key/value pairs into a PdfStream until an operator token whose text matches
    /// PdfNamedAction.b("", 3). The key token itself never enters operands, and operands are
    /// cleared after every pair, so operands[0] is always the value just read.
    /// </summary>
    private PdfStream ParseInlineImageDictionary()
    {
        int startPos = lexer.vte();
        var retDict = new PdfStream();

        while (true)
        {
            PdfElement.TokenType c = NextToken();
            if (c == PdfElement.TokenType.Operator && token.ToString().Equals(PdfNamedAction.b("", 3)))
            {
                break;
            }

            // The key has the PdfNamedAction.b("", 3) text removed, then is mapped through the
            // chain below.
            string dictKey = token.ToString().Replace(PdfNamedAction.b("", 3), string.Empty);
            if (dictKey.Equals(PdfNamedAction.b("", 3)))
            {
                dictKey = PdfNamedAction.b("", 3);
            }
            else if (dictKey.Equals(PdfNamedAction.b("", 3)))
            {
                dictKey = PdfNamedAction.b("", 3);
            }
            else if (dictKey.Equals(PdfNamedAction.b("", 3)))
            {
                dictKey = PdfNamedAction.b("", 3);
            }
            else if (dictKey.Equals(PdfNamedAction.b("", 3)))
            {
                dictKey = PdfNamedAction.b("", 3);
            }
            else if (dictKey.Equals(PdfNamedAction.b("", 3)))
            {
                dictKey = PdfNamedAction.b("", 3);
            }
            else if (dictKey.Equals(PdfNamedAction.b("", 3)))
            {
                dictKey = PdfNamedAction.b("", 3);
            }
            else if (dictKey.Equals(PdfNamedAction.b("", 3)))
            {
                dictKey = PdfNamedAction.b("", 3);
            }
            else if (dictKey.Equals(PdfNamedAction.b("", 3)))
            {
                dictKey = PdfNamedAction.b("", 3);
            }
            else if (dictKey.Equals(PdfNamedAction.b("", 3)))
            {
                dictKey = PdfNamedAction.b("", 3);
            }

            PdfElement.TokenType t = ParseOperand();
            if (operands.Count > 0)
            {
                if (t == PdfElement.TokenType.Integer)
                {
                    // int.Parse and float.Parse throw on text they cannot read. The exception
                    // leaves this method and is swallowed by ParseContent's catch.
                    retDict.SetInteger(dictKey, int.Parse(operands[0]));
                }
                else if (t == PdfElement.TokenType.Real)
                {
                    retDict.SetReal(dictKey, float.Parse(operands[0]));
                }
                else
                {
                    retDict.SetString(dictKey, operands[0]);
                }
            }

            operands.Clear();
        }

        PdfString imageMask = retDict.GetPdfString(PdfNamedAction.b("", 3));
        bool isImageMask;
        // The two-element dts starts as {0, 1} and is replaced from the BBox value when that value
        // is a PdfArray or PdfString.
        if (imageMask != null && bool.TryParse(imageMask.mqm(), out isImageMask))
        {
            double[] dts = new double[2];
            dts[1] = 1d;
            PdfObject bboxValue = retDict.kiu("BBox");
            if (bboxValue is PdfArray)
            {
                dts[0] = ((bboxValue as PdfArray).apoh(0) as PdfNumber).aedt();
                dts[1] = ((bboxValue as PdfArray).apoh(1) as PdfNumber).aedt();
            }
            else if (bboxValue is PdfString)
            {
                string text = (bboxValue as PdfString).mqm();
                text = text.TrimStart(new char[] { '[' });
                text = text.TrimEnd(new char[] { ']' });
                text = text.Replace(PdfNamedAction.b("", 3), PdfNamedAction.b("", 3));
                text = text.Trim();
                string[] bbox = text.Split(new char[] { ' ' });
                // Only a split into exactly two parts is used: "0 1" gives {0, 1}, while "0  1"
                // splits into three parts and keeps the defaults. A part that fails TryParse sets
                // its slot to 0.
                if (bbox.Length == 2)
                {
                    double.TryParse(bbox[0], out dts[0]);
                    double.TryParse(bbox[1], out dts[1]);
                }
            }

            PdfArray aNum = new PdfArray(dts);
            // The new two-number array is wrapped as the single element of the array stored under
            // "BBox".
            retDict.SetArray("BBox", new PdfObject[] { aNum });
        }

        byte[] data = ReadInlineImageBytes();
        if (data.Length > 0)
        {
            retDict.AppendBytes(data);
        }

        int endPos = lexer.vte();
        StringBuilder sbvalue = new StringBuilder();
        // Each source byte from startPos to the current position becomes one char. This raw text
        // is the operation's only operand.
        for (int a = startPos; a < endPos; a++)
        {
            sbvalue.Append((char)lexer.vtg()[a]);
        }

        operands.Add(sbvalue.ToString());
        return retDict;
    }

    /// <summary>
    /// Parses everything to Eof and returns the operations list itself, not a copy. contentText is
    /// emptied so a later CheckInlineImageEnd rebuilds it.
    /// </summary>
    public ContentElementList ParseOperations()
    {
        ParseContent(PdfElement.TokenType.Eof);
        contentText = string.Empty;

        return operations;
    }
}
