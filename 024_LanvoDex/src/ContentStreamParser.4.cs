/*
 * Turns the bytes of a content stream into a list of operations. The constructor wraps the data in
 * a ContentLexer and takes its token buffer, and ParseOperations then drives Parse to the end of
 * the data. Parse gathers operand tokens into _operands; on each operator token it records the
 * operator text together with the gathered operands as a DisposableItem, then clears the operands.
 * Some operators hand off to inline-image handling. ParseInlineImageDictionary reads key/value
 * pairs into a PdfStream, then DecodeInlineImage collects raw bytes up to an 'E','I' marker, and
 * FinishInlineImage decides whether that marker really ends the data. Every method shares the
 * scanner, the token buffer and the operand list, so each step depends on the state the step
 * before it leaves behind.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Render.PdfElement;

/// <summary>
/// Pdf Content Parser.
/// </summary>
internal class ContentStreamParser
{
    #region Variables

    /// <summary>
    /// PDF Scanner
    /// </summary>
    private ContentLexer _scanner = null;
    /// <summary>
    /// Cached text of the whole content data.
    /// </summary>
    private string _contentText = string.Empty;
    /// <summary>
    /// Operands of the current operator.
    /// </summary>
    private System.Collections.Generic.List<string> _operands = new System.Collections.Generic.List<string>();

    /// <summary>
    /// Token buffer shared with the scanner.
    /// </summary>
    private StringBuilder _internalBuffer = null;

    /// <summary>
    /// Parsed operations.
    /// </summary>
    private OperationList _contentList = null;

    /// <summary>
    /// Known content operators.
    /// </summary>
    private static string[] InlineImageBINbytes = new string[]
    {
        PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11),
        PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11),
        PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11),
        PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11),
        PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11),
        PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11),
        PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11),
        PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11),
        PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11),
        PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11),
        PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11),
        PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11),
        PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11),
        PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11),
        PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11),
        PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11), PdfNamedAction.b("", 11)
    };

    #endregion

    #region Constructors

    /// <summary>
    /// Creates an instance of <see cref="ContentStreamParser"/> class.
    /// </summary>
    /// <param name="data">Array of byte to parse.</param>
    public ContentStreamParser(byte[] data)
    {
        _scanner = new ContentLexer(data);
        // Parse reads each token's text from this field right after ReadToken, and
        // ParseInlineImage and FinishInlineImage overwrite it to set the operator text that AddObj
        // records.
        _internalBuffer = _scanner.vva();
        _contentList = new OperationList();
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Parse the inline image
    /// </summary>
    void ParseInlineImage()
    {
        char readByte;
        char nextByte = '\0';
        // The loop runs at most one pass more than the data length, so a missing end marker cannot
        // make it spin forever; when the count runs out, the gathered characters are discarded and
        // nothing is recorded.
        int remaining = _scanner.vuh().Length + 1;
        while (true)
        {
            if (remaining-- <= 0)
            {
                _operands.Clear();
                return;
            }
            // Each character other than 'E' becomes its own one-character operand.
            readByte = _scanner.vuv();
            if (readByte != 'E')
            {
                _operands.Add(readByte.ToString());
                continue;
            }
            // After an 'E', the next character decides the outcome: 'I' ends the data, and
            // anything else keeps both characters as operands and scanning resumes after them, so
            // 'E','X' adds two entries.
            nextByte = _scanner.vuv();
            if (nextByte == 'I')
            {
                break;
            }
            _operands.Add(readByte.ToString());
            _operands.Add(nextByte.ToString());
        }

        // The two marker characters become the operator text, and AddObj records them with every
        // gathered character as the operands.
        _internalBuffer.Length = 0;
        _internalBuffer.Append(readByte);
        _internalBuffer.Append(nextByte);
        AddObj();
        _operands.Clear();
        // Skip over single whitespace character
        _scanner.vuv();
        return;
    }

    /// <summary>
    /// Check the byte is delimiter.
    /// </summary>
    /// <param name="readByte">The read byte.</param>
    /// <returns><c>true</c> if is delimiter.</returns>
    private bool IsDelimiter(char readByte)
    {
        // Only NUL, CR, LF, space and tab count here; form feed and PDF delimiters such as '/' or
        // '[' do not.
        return readByte == '\0' || readByte == '\r' || readByte == '\n' || readByte == ' ' || readByte == '\t';
    }

    /// <summary>
    /// Checks whether the found end marker really ends the inline image.
    /// </summary>
    /// <param name="imageData">The image data.</param>
    /// <param name="lastByte">The last read byte.</param>
    /// <param name="firstByte">The first read byte.</param>
    /// <param name="lastEndIndex">Position after which every end marker is accepted.</param>
    private void FinishInlineImage(List<byte> imageData, char lastByte, char firstByte, ref int lastEndIndex)
    {
        // The ASCII text of the data, and the last position of a fixed marker string in it, are
        // computed only while _contentText is empty; ParseOperations resets it after each full
        // parse.
        if (string.IsNullOrEmpty(_contentText))
        {
            _contentText = System.Text.Encoding.ASCII.GetString(_scanner.vuh());
            lastEndIndex = _contentText.LastIndexOf(PdfNamedAction.b("", 7));
        }

        // The peeked character and the position are saved before the look-ahead reads tokens, and
        // they are handed back through vuj, vul and vug once it is done.
        char peekedByte = _scanner.vuk();
        bool isEnd = true;
        int position = _scanner.vuf();
        _scanner.vuv();

        // Only a marker found before lastEndIndex is tested; from that position on it is accepted
        // without look-ahead. With lastEndIndex at 500, a marker at 120 is tested and one at 500
        // is not, and a result of -1 from LastIndexOf skips the test for any non-negative
        // position.
        if (position < lastEndIndex)
        {
            // Look at the following tokens to make sure they form valid content
            int maxTokens = 3;
            // Up to three following tokens are read. Running out of tokens, or meeting an operator
            // whose text is not in InlineImageBINbytes, marks the 'E','I' as image data, while
            // operand tokens pass.
            for (int count = 0; count < maxTokens; count++)
            {
                TokenType tk = ReadToken();
                if (tk == TokenType.None)
                {
                    isEnd = false;
                    break;
                }
                if (tk == TokenType.Operator && System.Array.IndexOf<string>(InlineImageBINbytes, _scanner.vva().ToString()) < 0)
                {
                    isEnd = false;
                    break;
                }
            }
        }

        _scanner.vuj(lastByte);
        _scanner.vul(peekedByte);
        _scanner.vug(position);

        // A rejected marker is put back into the image data as two bytes, the first character then
        // the last.
        if (!isEnd)
        {
            imageData.Add((byte)firstByte);
            imageData.Add((byte)lastByte);
            return;
        }

        // An accepted marker becomes the current operator text, and one more character is read
        // past it.
        _internalBuffer.Length = 0;
        _internalBuffer.Append(firstByte);
        _internalBuffer.Append(lastByte);
        _scanner.vuv();
        // A trailing byte that ByteClassifier.nrz accepts is removed from the image data; this
        // expects at least one collected byte, since on an empty list the index -1 throws.
        if (ByteClassifier.nrz((int)imageData[imageData.Count - 1]))
        {
            imageData.RemoveAt(imageData.Count - 1);
        }
    }

    /// <summary>
    /// Read the data of the inline image.
    /// </summary>
    /// <returns>The image data.</returns>
    private byte[] DecodeInlineImage()
    {
        System.Collections.Generic.List<byte> imageData = new System.Collections.Generic.List<byte>();
        // Stays -1 until FinishInlineImage fills it through the ref parameter.
        int lastEndIndex = -1;
        char Cache;
        // Starts as a space so that, when the data begins directly with 'E','I', the character
        // before the marker counts as a delimiter.
        char CurrentChar = ' ';
        char nextChar;
        char afterNext;

        // When vui returns '\r', one vuv call is made before the loop starts collecting bytes.
        if (_scanner.vui() == '\r')
        {
            _scanner.vuv();
        }

        // This uses the same bound as ParseInlineImage; when it runs out, the bytes collected so
        // far are returned without any marker check.
        int remaining = _scanner.vuh().Length + 1;
        while (true)
        {
            if (remaining-- <= 0)
            {
                return imageData.ToArray();
            }
            // Cache holds the character read before the current one, which the delimiter test
            // before a marker needs.
            Cache = CurrentChar;
            CurrentChar = _scanner.vuv();
            if (CurrentChar != 'E')
            {
                imageData.Add((byte)CurrentChar);
                continue;
            }

            // An 'E' starts a marker only if 'I' follows and vuk then reports a delimiter;
            // otherwise both characters stay in the data, so 'E','X' and 'E','I','A' each add two
            // bytes.
            nextChar = _scanner.vuv();
            if (nextChar != 'I' || !IsDelimiter(_scanner.vuk()))
            {
                imageData.Add((byte)CurrentChar);
                imageData.Add((byte)nextChar);
                continue;
            }

            // If the character before the 'E' is a delimiter, or vuf plus one reaches the data
            // length, the marker goes straight to FinishInlineImage.
            if (IsDelimiter(Cache) || _scanner.vuf() + 1 >= _scanner.vuh().Length)
            {
                FinishInlineImage(imageData, nextChar, CurrentChar, ref lastEndIndex);
                return imageData.ToArray();
            }

            // With no delimiter before the 'E', the marker is accepted only when vuk reports 'Q'
            // after one more vuv call; otherwise 'E','I' stay in the data and the character read
            // into afterNext is not added.
            afterNext = _scanner.vuv();
            if (_scanner.vuk() != 'Q')
            {
                imageData.Add((byte)CurrentChar);
                imageData.Add((byte)nextChar);
                continue;
            }

            // Before the check, the characters are handed back through vul and vuj, and vug
            // receives the current vuf position minus one.
            _scanner.vul(afterNext);
            _scanner.vuj(nextChar);
            _scanner.vug(_scanner.vuf() - 1);
            FinishInlineImage(imageData, nextChar, CurrentChar, ref lastEndIndex);
            return imageData.ToArray();
        }
    }

    /// <summary>
    /// Validate an object and add to a content list.
    /// </summary>
    private void AddObj()
    {
        // AddObj stores the buffer text as the operator, with the operands copied into a new array
        // by ToArray; callers clear _operands themselves afterwards.
        DisposableItem v_ContentOperators = new DisposableItem(_internalBuffer.ToString(), _operands.ToArray());
        _contentList.Add(v_ContentOperators);
    }

    /// <summary>
    /// Validate an object and add to a content list.
    /// </summary>
    /// <param name="txt">The operator.</param>
    /// <param name="content">The content.</param>
    private void AddObj(string txt, PdfStream content)
    {
        // Works like the other overload, but the operator text is passed in and the inline image
        // stream is attached to the item.
        DisposableItem v_ContentOperators = new DisposableItem(txt, _operands.ToArray(), content);
        _contentList.Add(v_ContentOperators);
    }

    /// <summary>
    ///  Read PDF tokens (keyword, operand, etc.) from a content stream. 
    ///  It returns the type of the token.
    /// </summary>
    /// <returns>Token type.</returns>
    private TokenType ReadToken()
    {
        // Every token read goes through this call, and the token's text is then taken from the
        // shared buffer.
        return _scanner.vux();
    }

    /// <summary>
    /// Parse the content until the given token or the end of data.
    /// </summary>
    /// <param name="stopToken">Token that ends parsing.</param>
    private void Parse(TokenType stopToken)
    {
        string objOperator;
        TokenType token;

        // The loop ends at Eof or at stopToken; ParseOperations passes Eof, so in that case only
        // the end of the data stops it.
        while ((token = ReadToken()) != TokenType.Eof)
        {
            // An exception while handling one token is caught and only its message kept in a local
            // variable, so parsing goes on with the next token and that operator may be missing
            // from the list.
            try
            {
                if (token == stopToken)
                {
                    return;
                }

                switch (token)
                {
                    // Comments and array openings add nothing, and the elements of an array then
                    // arrive as ordinary operands, so an array operand is stored flattened.
                    case TokenType.Comment:
                    case TokenType.BeginArray:
                        break;
                    case TokenType.Integer:
                    case TokenType.Real:
                    case TokenType.String:
                    case TokenType.HexString:
                    case TokenType.UnicodeString:
                    case TokenType.UnicodeHexString:
                    case TokenType.Name:
                        _operands.Add(_internalBuffer.ToString());
                        break;
                    case TokenType.Operator:
                        objOperator = _internalBuffer.ToString();
                        // The operator text is compared with fixed strings. The first branch
                        // records the operator, then reads raw data through ParseInlineImage; the
                        // second records the stream built by ParseInlineImageDictionary, whose
                        // operands by then hold only the raw source text if the dictionary had any
                        // entries.
                        if (objOperator == PdfNamedAction.b("", 9))
                        {
                            AddObj();
                            _operands.Clear();
                            ParseInlineImage();
                        }
                        else if (objOperator == PdfNamedAction.b("", 9))
                        {
                            AddObj(objOperator, ParseInlineImageDictionary());
                            _operands.Clear();
                        }
                        else if (objOperator == PdfNamedAction.b("", 9))
                        {
                            AddObj();
                            _operands.Clear();
                        }
                        else if (objOperator == PdfNamedAction.b("", 9))
                        {
                            // If vui reports '0' or '1', that digit is appended to the operator
                            // text before it is recorded and is then consumed with vuv; an
                            // operator followed directly by '1' is recorded with '1' on the end.
                            if (_scanner.vui() == '0' || _scanner.vui() == '1')
                            {
                                _internalBuffer.Append(_scanner.vui());
                                AddObj();
                                _operands.Clear();
                                _scanner.vuv();
                            }
                            else
                            {
                                AddObj();
                                _operands.Clear();
                            }
                        }
                        else
                        {
                            AddObj();
                            _operands.Clear();
                        }
                        break;
                    // The exception is caught by the handler below, so an array close has the same
                    // effect as skipping the token, and any operands gathered so far are kept.
                    case TokenType.EndArray:
                        throw new InvalidOperationException(PdfNamedAction.b("", 9));
                    default:
                        break;
                }
            }
            catch (Exception ex) { string strEx; strEx = ex.Message; }
        }
    }

    /// <summary>
    /// Parse operand.
    /// </summary>
    /// <returns>Object operatorts type.</returns>
    private TokenType ParseOperand()
    {
        // Reads one value for a dictionary key. Operator tokens count as values here too, while
        // tokens such as an array opening add nothing and leave _operands empty.
        TokenType type = ReadToken();

        switch (type)
        {
            case TokenType.Integer:
            case TokenType.Real:
            case TokenType.String:
            case TokenType.HexString:
            case TokenType.UnicodeString:
            case TokenType.UnicodeHexString:
            case TokenType.Name:
            case TokenType.Operator:
                _operands.Add(_internalBuffer.ToString());
                break;
            case TokenType.EndArray:
                // This exception is not caught inside the dictionary loop; it leaves
                // ParseInlineImageDictionary and is caught in Parse.
                throw new InvalidOperationException(PdfNamedAction.b("", 13));
            default:
                break;
        }

        return type;
    }

    /// <summary>
    /// Parse the dictionary and data of an inline image.
    /// </summary>
    /// <returns>The inline image stream.</returns>
    private PdfStream ParseInlineImageDictionary()
    {
        string strKey;
        TokenType token;
        TokenType valueToken;
        double[] matrix;
        PdfObject2 pdfObject;
        string[] arrInt;
        byte[] imgData;
        int index;
        bool isImageMask;
        StringBuilder value;

        // The start position is saved so the raw source text of the dictionary and its data can be
        // copied out at the end.
        int startPosition = _scanner.vuf();
        // The object is created as a PdfStream but used through PdfDictionary for the key/value
        // calls, then cast back when the data is set and when it is returned.
        PdfDictionary contentElement = new PdfStream();

        // The loop's only normal exit is an operator token with a fixed text; an exception raised
        // inside ends it through Parse's catch instead.
        while (true)
        {
            token = ReadToken();
            if (token == TokenType.Operator && _internalBuffer.ToString().Equals(PdfNamedAction.b("", 19)))
            {
                break;
            }

            // A fixed substring is removed from the key text, and some key values are then
            // replaced by other fixed strings before the key is stored.
            strKey = _internalBuffer.ToString().Replace(PdfNamedAction.b("", 19), string.Empty);
            if (strKey.Equals(PdfNamedAction.b("", 19)))
            {
                strKey = PdfNamedAction.b("", 19);
            }
            else if (strKey.Equals(PdfNamedAction.b("", 19)))
            {
                strKey = PdfNamedAction.b("", 19);
            }
            else if (strKey.Equals(PdfNamedAction.b("", 19)))
            {
                strKey = PdfNamedAction.b("", 19);
            }
            else if (strKey.Equals(PdfNamedAction.b("", 19)))
            {
                strKey = PdfNamedAction.b("", 19);
            }
            else if (strKey.Equals(PdfNamedAction.b("", 19)))
            {
                strKey = PdfNamedAction.b("", 19);
            }
            else if (strKey.Equals(PdfNamedAction.b("", 19)))
            {
                strKey = PdfNamedAction.b("", 19);
            }
            else if (strKey.Equals(PdfNamedAction.b("", 19)))
            {
                strKey = PdfNamedAction.b("", 19);
            }
            else if (strKey.Equals(PdfNamedAction.b("", 19)))
            {
                strKey = PdfNamedAction.b("", 19);
            }
            else if (strKey.Equals(PdfNamedAction.b("", 19)))
            {
                strKey = PdfNamedAction.b("", 19);
            }

            // The value is stored according to its token kind: Integer through int.Parse, Real
            // through float.Parse with the invariant culture, and anything else as text. An
            // integer too large for int, such as 99999999999, makes int.Parse throw, which ends
            // this dictionary through Parse's catch.
            valueToken = ParseOperand();
            if (_operands.Count > 0)
            {
                if (valueToken == TokenType.String)
                {
                    contentElement.__nb7a56873cd771f2c446d369b(strKey, _operands[0]);
                }
                else if (valueToken == TokenType.Integer)
                {
                    contentElement.kkp(strKey, int.Parse(_operands[0]));
                }
                else if (valueToken == TokenType.Real)
                {
                    contentElement.kkp(strKey, float.Parse(_operands[0], CultureInfo.InvariantCulture));
                }
                else
                {
                    contentElement.__nb7a56873cd771f2c446d369b(strKey, _operands[0]);
                }
            }
            _operands.Clear();
        }

        // When a certain key holds text that bool.TryParse accepts, either true or false, another
        // entry is rewritten as a two-number array that defaults to {0, 1}.
        PdfString key = contentElement.kld(PdfNamedAction.b("", 19));
        if (key != null && bool.TryParse(key.GetValue(), out isImageMask))
        {
            matrix = new double[2];
            matrix[1] = 1d;
            pdfObject = contentElement.kkq(PdfNamedAction.b("", 19));
            if (pdfObject is PdfArray)
            {
                // A PdfArray value supplies its first two numbers.
                matrix[0] = ((pdfObject as PdfArray).GetAt(0) as PdfNumber).aeey();
                matrix[1] = ((pdfObject as PdfArray).GetAt(1) as PdfNumber).aeey();
            }
            else if (pdfObject is PdfString)
            {
                // A text value has its brackets trimmed and a substring replaced, and is then
                // split on single spaces; only exactly two parts are parsed, a part that fails to
                // parse leaves 0 in its slot, and any other part count keeps {0, 1}.
                strKey = (pdfObject as PdfString).GetValue();
                strKey = strKey.TrimStart(new char[] { '[' });
                strKey = strKey.TrimEnd(new char[] { ']' });
                strKey = strKey.Replace(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));
                strKey = strKey.Trim();
                arrInt = strKey.Split(new char[] { ' ' });
                if (arrInt.Length == 2)
                {
                    double.TryParse(arrInt[0], NumberStyles.Float, CultureInfo.InvariantCulture, out matrix[0]);
                    double.TryParse(arrInt[1], NumberStyles.Float, CultureInfo.InvariantCulture, out matrix[1]);
                }
            }
            PdfArray pdfArray = new PdfArray(matrix);
            // The new array is stored as the only element of the value passed to kkp.
            contentElement.kkp(PdfNamedAction.b("", 19), new PdfObject2[] { pdfArray });
        }

        // The image data follows the dictionary; an empty result leaves the stream without data
        // set through thk.
        imgData = DecodeInlineImage();
        if (imgData.Length > 0)
        {
            ((PdfStream)contentElement).thk(imgData);
        }

        // Each byte from startPosition up to the current position is copied as a char, and the
        // resulting text becomes the single operand added to _operands.
        int endPosition = _scanner.vuf();
        value = new StringBuilder();
        for (index = startPosition; index < endPosition; index++)
        {
            value.Append((char)_scanner.vuh()[index]);
        }
        _operands.Add(value.ToString());
        return (PdfStream)contentElement;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Parse the content.
    /// </summary>
    /// <returns>The parsed operations.</returns>
    public OperationList ParseOperations()
    {
        // The whole data is parsed, then the cached text is cleared so that a later parse rebuilds
        // it; the same _contentList instance is returned on every call.
        Parse(TokenType.Eof);
        _contentText = "";
        return _contentList;
    }
    #endregion
}
