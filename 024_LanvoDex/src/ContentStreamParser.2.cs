/*
 * Parses a byte array of content-stream data into a ContentElementCollection of ContentOperator
 * entries, each holding an operator name and the operand strings gathered before it. ParseContent
 * starts ParseObject, which pulls typed tokens from one shared ContentReader. The StringBuilder
 * token holds the text of each token read, and the operands list collects values until an operator
 * flushes and clears them. Certain operator names send control into ReadUntilImageEnd, or into
 * ParseInlineImage, which fills a PdfStream from key/value tokens and then reads raw bytes up to
 * an 'E','I' pair. CheckImageEnd may look a few tokens ahead against the static operators table to
 * decide whether that pair really ends the data, and it restores the reader state afterwards.
 */
using System;
using System.Text;
using System.Collections.Generic;
using LanvoDex;

internal class ContentStreamParser
{
    /// <summary>
    /// One reader over the input is shared by every method, so any look-ahead must put its state
    /// back before returning.
    /// </summary>
    private ContentReader reader;
    /// <summary>
    /// Filled on the first CheckImageEnd call after ParseContent resets it. While it is empty, that
    /// call decodes the text and computes lastEndIndex; later calls reuse the text and leave
    /// lastEndIndex as passed in.
    /// </summary>
    private string contentText;
    /// <summary>
    /// Holds the StringBuilder that reader.vtz returned at construction, and its text is read after
    /// each NextToken call. The parser also overwrites it to build two-character operator names.
    /// </summary>
    private System.Text.StringBuilder token;
    private ContentElementCollection elements;
    /// <summary>
    /// Filled once by the static constructor. CheckImageEnd treats a looked-ahead Operator token
    /// missing from this table as a sign that an 'E','I' pair lies inside image data.
    /// </summary>
    private static string[] operators;
    /// <summary>
    /// Operand strings waiting for the next operator. AddOperator copies them with ToArray, so
    /// callers must clear the list afterwards.
    /// </summary>
    private System.Collections.Generic.List<string> operands = new System.Collections.Generic.List<string>();
    public ContentStreamParser(byte[] data)
    {
        reader = new ContentReader(data);
        token = reader.vtz();
        elements = new ContentElementCollection();
    }
    
    private void ReadUntilImageEnd()
    {
        // The only exit is the return below, reached once an 'E' is directly followed by 'I'.
        while (true)
        {
            char first = reader.vtu();
            if (first != 'E')
            {
                // Every character that is not part of the pair becomes a one-character operand
                // string.
                operands.Add(first.ToString());
                continue;
            }
            
            char second = reader.vtu();
            if (second != 'I')
            {
                operands.Add(first.ToString());
                operands.Add(second.ToString());
                continue;
            }
            
            // The token is rewritten to the matched pair so that AddOperator records it as the
            // operator name, with the collected characters as its operands.
            token.Length = 0;
            token.Append(first);
            token.Append(second);
            AddOperator();
            operands.Clear();
            // One more character after the pair is read and discarded.
            reader.vtu();
            return;
        }
    }
    
    /// <summary>
    /// NUL, CR, LF, space and tab count as whitespace, and these are the only checks applied to the
    /// characters around a candidate 'E','I' pair.
    /// </summary>
    private bool IsWhiteSpace(char value)
    {
        return value == 0 || value == '\r' || value == '\n' || value == ' ' || value == '\t';
    }
    
    /// <summary>
    /// Decides whether the pair just read (startChar then endChar) ends the inline data, given the
    /// bytes collected so far. On rejection both characters are appended to data; on acceptance the
    /// token becomes the pair.
    /// </summary>
    private void CheckImageEnd(System.Collections.Generic.List<byte> data, char endChar, char startChar, ref int lastEndIndex)
    {
        int key = 5;
        // The whole input from vtg is decoded as ASCII, and lastEndIndex is set to the last index
        // of a fixed marker, or -1 if the marker is absent.
        if (string.IsNullOrEmpty(contentText))
        {
            contentText = System.Text.Encoding.ASCII.GetString(reader.vtg());
            lastEndIndex = contentText.LastIndexOf(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        
        // The char from vtj and the position from vte are saved so that the look-ahead below can
        // be undone.
        char savedChar = reader.vtj();
        bool isEnd = true;
        int position = reader.vte();
        reader.vtu();
        // Look-ahead runs only when the position lies before lastEndIndex. At or past it,
        // including when lastEndIndex is -1, the pair is accepted. Example: with lastEndIndex 500
        // and position 120, up to three tokens are read, and if any one is an Operator not in the
        // table, isEnd becomes false.
        if (position < lastEndIndex)
        {
            int count = 3;
            for (int i = 0; i < count; i++)
            {
                LanvoDex.General.Render.PdfElement.TokenType type = NextToken();
                // A token type equal to the enum's default value counts as a failure to read.
                if (type == default(LanvoDex.General.Render.PdfElement.TokenType))
                {
                    isEnd = false;
                    break;
                }
                
                if (type == LanvoDex.General.Render.PdfElement.TokenType.Operator && System.Array.IndexOf<string>(operators, reader.vtz().ToString()) < 0)
                {
                    isEnd = false;
                    break;
                }
            }
        }
        
        // The saved state is restored through vti, vtk and vtf so that the caller continues from
        // the saved position whatever the look-ahead consumed.
        reader.vti(endChar);
        reader.vtk(savedChar);
        reader.vtf(position);
        if (!isEnd)
        {
            data.Add((byte)startChar);
            data.Add((byte)endChar);
            return;
        }
        
        token.Length = 0;
        token.Append(startChar);
        token.Append(endChar);
        reader.vtu();
        // Indexing Count - 1 assumes at least one byte was collected; with an empty list, List
        // throws ArgumentOutOfRangeException. The final byte is dropped when BitmapHelper.nqt
        // returns true for it.
        if (BitmapHelper.nqt(data[data.Count - 1]))
        {
            data.RemoveAt(data.Count - 1);
        }
    }
    
    /// <summary>
    /// Collects raw bytes, each character cast to a byte, until CheckImageEnd is reached for a
    /// candidate 'E','I' pair, then returns them.
    /// </summary>
    private byte[] ReadInlineImageData()
    {
        System.Collections.Generic.List<byte> data = new System.Collections.Generic.List<byte>();
        int lastEndIndex = -1;
        char previous = default(char);
        // current starts as a space, so an 'E','I' at the very start is treated as preceded by
        // whitespace.
        char current = ' ';
        char next = default(char);
        char following = default(char);
        // Only one leading CR, found with vth, is skipped; a following LF stays in the data.
        if (reader.vth() == '\r')
        {
            reader.vtu();
        }
        
        while (true)
        {
            previous = current;
            current = reader.vtu();
            if (current != 'E')
            {
                data.Add((byte)current);
                continue;
            }
            
            next = reader.vtu();
            // The pair counts only when vtj then reports whitespace. For input "EIx", 'E' and 'I'
            // are stored as data and 'x' is read on the next pass.
            if (next != 'I' || !IsWhiteSpace(reader.vtj()))
            {
                data.Add((byte)current);
                data.Add((byte)next);
                continue;
            }
            
            // If the pair follows whitespace, or vte + 1 reaches the length of vtg's array,
            // CheckImageEnd decides at once.
            if (IsWhiteSpace(previous) || reader.vte() + 1 >= reader.vtg().Length)
            {
                CheckImageEnd(data, next, current, ref lastEndIndex);
                return data.ToArray();
            }
            
            // Otherwise one more character is read, and the pair is kept as data unless vtj then
            // reports 'Q'.
            following = reader.vtu();
            if (reader.vtj() != 'Q')
            {
                data.Add((byte)current);
                data.Add((byte)next);
                continue;
            }
            
            // Undoes that extra read by restoring following and next and stepping the position
            // back one before the final check.
            reader.vtk(following);
            reader.vti(next);
            reader.vtf(reader.vte() - 1);
            CheckImageEnd(data, next, current, ref lastEndIndex);
            return data.ToArray();
        }
    }
    
    /// <summary>
    /// Records the token text as the operator name, with a copy of the current operands.
    /// </summary>
    private void AddOperator()
    {
        string name = token.ToString();
        ContentOperator element = new ContentOperator(name, operands.ToArray());
        elements.Add(element);
    }
    
    /// <summary>
    /// Same as above, but attaches the inline image stream to the element.
    /// </summary>
    private void AddOperator(string name, PdfStream stream)
    {
        ContentOperator element = new ContentOperator(name, operands.ToArray(), stream);
        elements.Add(element);
    }
    
    /// <summary>
    /// Returns the reader's token type; its text is then expected in token.
    /// </summary>
    private LanvoDex.General.Render.PdfElement.TokenType NextToken()
    {
        return reader.vtw();
    }
    
    /// <summary>
    /// Main loop that reads tokens until Eof or endToken. Value tokens are appended to operands,
    /// and each Operator emits an element. Any exception in an iteration is caught, and the loop
    /// goes on to the next token.
    /// </summary>
    private void ParseObject(LanvoDex.General.Render.PdfElement.TokenType endToken)
    {
        string operatorName = default(string);
        int key = 7;
        LanvoDex.General.Render.PdfElement.TokenType current;
        while ((current = NextToken()) != LanvoDex.General.Render.PdfElement.TokenType.Eof)
        {
            try
            {
                if (current == endToken)
                {
                    return;
                }
                
                switch (current)
                {
                    // Array openers add nothing, so array members arrive as separate value tokens
                    // and are flattened into the operand list.
                    case LanvoDex.General.Render.PdfElement.TokenType.Comment:
                    case LanvoDex.General.Render.PdfElement.TokenType.BeginArray:
                        break;
                    case LanvoDex.General.Render.PdfElement.TokenType.Integer:
                    case LanvoDex.General.Render.PdfElement.TokenType.Real:
                    case LanvoDex.General.Render.PdfElement.TokenType.String:
                    case LanvoDex.General.Render.PdfElement.TokenType.HexString:
                    case LanvoDex.General.Render.PdfElement.TokenType.UnicodeString:
                    case LanvoDex.General.Render.PdfElement.TokenType.UnicodeHexString:
                    case LanvoDex.General.Render.PdfElement.TokenType.Name:
                        operands.Add(token.ToString());
                        break;
                    case LanvoDex.General.Render.PdfElement.TokenType.EndArray:
                        // The throw is caught by the empty catch below, so an EndArray token only
                        // ends that iteration.
                        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", key));
                    case LanvoDex.General.Render.PdfElement.TokenType.Operator:
                        operatorName = token.ToString();
                        // For this name, the operator is emitted first, then ReadUntilImageEnd
                        // gathers raw characters as the operands of a second element.
                        if (operatorName == LanvoDex.Actions.PdfNamedAction.b("", key))
                        {
                            AddOperator();
                            operands.Clear();
                            ReadUntilImageEnd();
                        }
                        else if (operatorName == LanvoDex.Actions.PdfNamedAction.b("", key))
                        {
                            // ParseInlineImage runs before AddOperator copies operands. By then
                            // operands hold the raw source text ParseInlineImage added, and that
                            // text becomes the element's operand.
                            AddOperator(operatorName, ParseInlineImage());
                            operands.Clear();
                        }
                        else if (operatorName == LanvoDex.Actions.PdfNamedAction.b("", key))
                        {
                            AddOperator();
                            operands.Clear();
                        }
                        else if (operatorName == LanvoDex.Actions.PdfNamedAction.b("", key) && (reader.vth() == '0' || reader.vth() == '1'))
                        {
                            token.Append(reader.vth());
                            AddOperator();
                            operands.Clear();
                            reader.vtu();
                        }
                        else
                        {
                            AddOperator();
                            operands.Clear();
                        }
                        break;
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
    
    /// <summary>
    /// Reads one token as ParseObject does, but it also stores Operator text as a value. EndArray
    /// throws with no catch here, so the exception passes through ParseInlineImage to ParseObject's
    /// catch.
    /// </summary>
    private LanvoDex.General.Render.PdfElement.TokenType ReadToken()
    {
        int key = 19;
        LanvoDex.General.Render.PdfElement.TokenType type = NextToken();
        switch (type)
        {
            case LanvoDex.General.Render.PdfElement.TokenType.Integer:
            case LanvoDex.General.Render.PdfElement.TokenType.Real:
            case LanvoDex.General.Render.PdfElement.TokenType.String:
            case LanvoDex.General.Render.PdfElement.TokenType.HexString:
            case LanvoDex.General.Render.PdfElement.TokenType.UnicodeString:
            case LanvoDex.General.Render.PdfElement.TokenType.UnicodeHexString:
            case LanvoDex.General.Render.PdfElement.TokenType.Name:
            case LanvoDex.General.Render.PdfElement.TokenType.Operator:
                operands.Add(token.ToString());
                break;
            case LanvoDex.General.Render.PdfElement.TokenType.EndArray:
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        
        return type;
    }
    
    /// <summary>
    /// Reads key/value pairs until a specific Operator, storing each value by its type in a new
    /// PdfStream. It then rebuilds one entry as a two-number array, appends the raw bytes, and
    /// leaves the source text as the only operand.
    /// </summary>
    private PdfStream ParseInlineImage()
    {
        int z = 12;
        // The start position marks where the source text copied at the end begins.
        int start = reader.vte();
        PdfStream stream = new PdfStream();
        while (true)
        {
            LanvoDex.General.Render.PdfElement.TokenType type = NextToken();
            if (type == LanvoDex.General.Render.PdfElement.TokenType.Operator && token.ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", z)))
            {
                break;
            }
            
            // A fixed substring is removed from the key, then the chain maps certain keys to
            // replacement names; keys that match nothing pass through unchanged.
            string name = token.ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", z), string.Empty);
            if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", z)))
            {
                name = LanvoDex.Actions.PdfNamedAction.b("", z);
            }
            else if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", z)))
            {
                name = LanvoDex.Actions.PdfNamedAction.b("", z);
            }
            else if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", z)))
            {
                name = LanvoDex.Actions.PdfNamedAction.b("", z);
            }
            else if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", z)))
            {
                name = LanvoDex.Actions.PdfNamedAction.b("", z);
            }
            else if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", z)))
            {
                name = LanvoDex.Actions.PdfNamedAction.b("", z);
            }
            else if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", z)))
            {
                name = LanvoDex.Actions.PdfNamedAction.b("", z);
            }
            else if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", z)))
            {
                name = LanvoDex.Actions.PdfNamedAction.b("", z);
            }
            else if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", z)))
            {
                name = LanvoDex.Actions.PdfNamedAction.b("", z);
            }
            else if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("", z)))
            {
                name = LanvoDex.Actions.PdfNamedAction.b("", z);
            }
            
            // The value is a single token. If it adds nothing to operands, as BeginArray does, no
            // entry is stored for this key.
            LanvoDex.General.Render.PdfElement.TokenType valueType = ReadToken();
            if (operands.Count > 0)
            {
                if (valueType == LanvoDex.General.Render.PdfElement.TokenType.String)
                {
                    stream.SetText(name, operands[0]);
                }
                else if (valueType == LanvoDex.General.Render.PdfElement.TokenType.Integer)
                {
                    // int.Parse throws on text that is not an integer or exceeds Int32, for
                    // example 3000000000, and the exception ends ParseInlineImage.
                    stream.SetInteger(name, int.Parse(operands[0]));
                }
                else if (valueType == LanvoDex.General.Render.PdfElement.TokenType.Real)
                {
                    // float.Parse uses the current culture, so the decimal separator it accepts
                    // follows that culture.
                    stream.SetReal(name, float.Parse(operands[0]));
                }
                else
                {
                    stream.SetText(name, operands[0]);
                }
            }
            
            operands.Clear();
        }
        
        // Any entry text that bool.TryParse accepts, whether "true" or "false", triggers
        // rebuilding a second entry as two doubles, defaulting to 0 and 1.
        PdfString maskValue = stream.GetString(LanvoDex.Actions.PdfNamedAction.b("", z));
        bool isMask;
        if (maskValue != null && bool.TryParse(maskValue.mqn(), out isMask))
        {
            double[] decode = new double[2];
            decode[1] = 1d;
            PdfObject2 item = stream.kjc(LanvoDex.Actions.PdfNamedAction.b("", z));
            if (item != null && item is PdfArray)
            {
                // An existing PdfArray supplies its elements 0 and 1 through aeeb.
                decode[0] = ((item as PdfArray).apov(0) as PdfNumber).aeeb();
                decode[1] = ((item as PdfArray).apov(1) as PdfNumber).aeeb();
            }
            else if (item != null && item is PdfString)
            {
                string text = (item as PdfString).mqn();
                string trimmed = text.TrimStart(new char[]{'['});
                text = trimmed.TrimEnd(new char[]{']'});
                text = text.Replace(LanvoDex.Actions.PdfNamedAction.b("", z), LanvoDex.Actions.PdfNamedAction.b("", z));
                text = text.Trim();
                // Values are used only when splitting on single spaces gives exactly two parts. A
                // part that fails double.TryParse becomes 0, because TryParse writes 0 on failure,
                // which also overwrites the default of 1.
                string[] parts = text.Split(new char[]{' '});
                if (parts.Length == 2)
                {
                    double.TryParse(parts[0], out decode[0]);
                    double.TryParse(parts[1], out decode[1]);
                }
            }
            
            PdfArray array = new PdfArray(decode);
            // The rebuilt pair is stored as a one-element array that wraps the PdfArray.
            stream.SetArray(LanvoDex.Actions.PdfNamedAction.b("", z), new PdfObject2[]{array});
        }
        
        byte[] data = ReadInlineImageData();
        // Empty data leaves the stream's content untouched.
        if (data.Length > 0)
        {
            stream.AppendBytes(data);
        }
        
        // Every byte from start to the current position is cast to a char to rebuild the source
        // text.
        int end = reader.vte();
        System.Text.StringBuilder source = new System.Text.StringBuilder();
        for (int i = start; i < end; i++)
        {
            source.Append((char)reader.vtg()[i]);
        }
        
        operands.Add(source.ToString());
        return stream;
    }
    
    /// <summary>
    /// Runs the parse to end of input and clears contentText so that the next call computes it
    /// again. elements is never recreated, so repeated calls add to the same collection.
    /// </summary>
    public ContentElementCollection ParseContent()
    {
        ParseObject(LanvoDex.General.Render.PdfElement.TokenType.Eof);
        contentText = "";
        return elements;
    }
    
    /// <summary>
    /// Runs once per type. CheckImageEnd searches this table with Array.IndexOf, which compares
    /// strings by exact, case-sensitive equality.
    /// </summary>
    static ContentStreamParser()
    {
        int b = 7;
        operators = new string[]{LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b), LanvoDex.Actions.PdfNamedAction.b("", b)};
    }
}
