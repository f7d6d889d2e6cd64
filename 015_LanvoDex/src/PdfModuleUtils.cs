/*
 * TokenReader splits a string into tokens that end at whitespace or at one separator character,
 * and can read a token wrapped in a quote character as one piece. Each scan sets TokenStart and
 * TokenLength, which CurrentToken turns into a substring, and advances one shared position that
 * EnsureAtEnd checks at the end. Malformed input makes the scan throw InvalidOperationException
 * rather than return false. IndirectReference is a value pair of an object number and a second
 * number: it is compared by both numbers and written out as the text "x y".
 */
using System;
using System.Globalization;
using LanvoDex.IO;

internal class TokenReader
{
    /// <summary>
    /// Used by the one-argument constructor; its decimal separator is '.', so the record separator
    /// there is ','.
    /// </summary>
    private static readonly IFormatProvider InvariantCulture = CultureInfo.InvariantCulture;
    private char m_quoteSymbol;
    private int m_currentPosition;
    internal int TokenStart;
    internal int TokenLength;
    private char m_commaSymbol;
    private string m_sourceData;
    private int m_dataLength;

    /// <summary>
    /// Returns current character.
    /// </summary>
    internal char CurrentChar()
    {
        // Past the end of the data this returns the fixed character 'X' rather than throwing.
        if (m_currentPosition >= m_dataLength)
            return 'X';

        return m_sourceData[m_currentPosition];
    }

    #region ctor's

    /// <summary>
    /// Initializes a new instance of the <see cref="TokenReader"/> class.
    /// </summary>
    /// <param name="text">Token to split.</param>
    public TokenReader(System.String text)
        : this(text, TokenReader.InvariantCulture)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TokenReader"/> class.
    /// </summary>
    /// <param name="text">Token to split.</param>
    /// <param name="provider">Culture information.</param>
    public TokenReader(System.String text, IFormatProvider provider)
    {
        // The separator comes from the culture, so it never clashes with that culture's decimal
        // separator.
        char recordSeparator = TokenReader.GetListSeparator(provider);
        Initialize(text, '\'', recordSeparator);
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="TokenReader"/> class.
    /// </summary>
    /// <param name="text">Token to split.</param>
    /// <param name="quote">String <see cref="System.Char" /> enclosing sequence character.</param>
    /// <param name="recordSeparator">Symbol to split record 
    /// Record is piece of text between currentSeparator.
    /// Record can be enclosed by quotes, as opposed to the record separator.
    /// The quote will be excluded from the data when trying to capture the token.
    /// </param>
    /// <remarks>Record separator is symbol that devides source text to the pieces,
    /// e.g. for <see cref="System.Char" /> ','
    /// Source String | A, B,  '54, 66',  45 |
    /// Will be divided to the tokens:
    /// 1)'A'
    /// 2)'B'
    /// 3)'54, 66'
    /// 4)'45'
    /// </remarks>
    public TokenReader(System.String text, char quote, char recordSeparator)
    {
        Initialize(text, quote, recordSeparator);
    }

    #endregion

    /// <summary>
    /// Returns string value of the token defined by last call to TryScan() method if any.
    /// <para>Enclosing quotes will be excluded.</para>
    /// </summary>
    internal System.String CurrentToken()
    {
        // TokenStart is -1 before the first scan and after any scan that found no data, so this
        // returns null then.
        if (TokenStart < 0)
            return null;
        return m_sourceData.Substring(TokenStart, TokenLength);
    }
    #region Static: InvarianCulture etc.

    internal static char GetListSeparator(IFormatProvider cultureInfo)
    {
        // For a culture whose decimal separator is "," the result is ';'; for "." it stays ','.
        char recordSeparator = ',';
        NumberFormatInfo numberFormat = NumberFormatInfo.GetInstance(cultureInfo);
        if (numberFormat.NumberDecimalSeparator.Length > 0)
        {
            if (recordSeparator == numberFormat.NumberDecimalSeparator[0])
            {
                recordSeparator = ';';
            }
        }
        return recordSeparator;
    }

    #endregion

    #region Split section

    private void Initialize(System.String text, char quote, char recordSeparator)
    {
        // Null text is read as empty, so the first scan returns false.
        if (text == null)
        {
            m_sourceData = "";
            m_dataLength = 0;
        }
        else
        {
            m_sourceData = text;
            m_dataLength = text.Length;
        }
        // Leading whitespace is skipped once here, so the first scan starts on data; the position
        // is 0 because only constructors call this method.
        while (m_currentPosition < m_dataLength && char.IsWhiteSpace(m_sourceData, m_currentPosition))
            m_currentPosition++;
        TokenStart = -1;
        m_commaSymbol = recordSeparator;
        m_quoteSymbol = quote;
    }
    internal void EnsureAtEnd()
    {
        // SkipSeparator consumes trailing whitespace, so after the last token the position equals
        // the length; anything left is text that was never read.
        if (m_currentPosition != m_dataLength)
            throw new InvalidOperationException("Unexpected data at the end of the source string");
    }
    internal bool TryNext()
    {
        return TryScan(false);
    }
    internal bool TryScan(bool allowQuotes)
    {
        return ScanToken(allowQuotes, m_commaSymbol);
    }
    internal bool ScanToken(bool allowQuotes, char delimiter)
    {
        // Reset first, so a scan that finds no data leaves no stale token behind.
        TokenStart = -1;
        m_quotedString = false;
        if (m_currentPosition >= m_dataLength)
            return false;

        char currentChar = m_sourceData[m_currentPosition];
        int quoteLevel = 0;
        //Searching the start of the token.
        if (allowQuotes && currentChar == m_quoteSymbol)
        {
            quoteLevel++;
            m_currentPosition++;
        }
        int pos_start = m_currentPosition;
        int pos_length = 0;
        //Searching the end of the token.
        while (m_currentPosition < m_dataLength)
        {
            currentChar = m_sourceData[m_currentPosition];
            // Inside quotes, whitespace and the delimiter belong to the token. The closing quote
            // is consumed but not counted: for '54, 66' the token starts after the first quote and
            // has length 6.
            if (quoteLevel > 0)
            {
                if (currentChar == m_quoteSymbol)
                {
                    quoteLevel--;
                    if (quoteLevel == 0)
                    {
                        m_currentPosition++;
                        break;
                    }
                }
            }
            else if (char.IsWhiteSpace(currentChar) || currentChar == delimiter)
            {
                if (currentChar == delimiter)
                    m_quotedString = true;
                break;
            }
            m_currentPosition++;
            pos_length++;
        }
        // A quote that is opened but never closed before the end of the data.
        if (quoteLevel > 0)
            throw new InvalidOperationException("Invalid token in the source string");
        //Searching the stop symbol.
        SkipSeparator(delimiter);
        TokenStart = pos_start;
        TokenLength = pos_length;
        // An empty token, such as '' in quotes, or a delimiter where a token should start, as in
        // ",A".
        if (TokenLength < 1)
            throw new InvalidOperationException("Invalid token in the source string");
        return true;
    }

    private void SkipSeparator(char delimiter)
    {
        if (m_currentPosition >= m_dataLength)
            return;

        char currentChar = m_sourceData[m_currentPosition];
        // The character after a token must be the delimiter or whitespace; for example 'a'b throws
        // here.
        if (currentChar != delimiter && !char.IsWhiteSpace(currentChar))
            throw new InvalidOperationException("Unexpected symbol in the stream");

        // Consumes any whitespace and at most one delimiter: "A , B" passes, but in "A,,B" the
        // second comma throws.
        int separatorCount = 0;
        while (m_currentPosition < m_dataLength)
        {
            currentChar = m_sourceData[m_currentPosition];
            if (currentChar == delimiter)
            {
                m_quotedString = true;
                separatorCount++;
                m_currentPosition++;
                if (separatorCount > 1)
                    throw new InvalidOperationException("Unexpected symbol in the stream");
            }
            else if (char.IsWhiteSpace(currentChar))
            {
                m_currentPosition++;
            }
            else
            {
                break;
            }
        }
        // A delimiter with nothing after it, as in "A,", throws; trailing whitespace alone does
        // not.
        if (separatorCount > 0 && m_currentPosition >= m_dataLength)
            throw new InvalidOperationException("Unexpected symbol in the stream");
    }
    #endregion

    #region Properties: GetQuoted

    /// <summary>
    /// Set to true by ScanToken or SkipSeparator when a delimiter follows the token.
    /// </summary>
    private bool m_quotedString;
    /// <summary>
    /// Returns true if a separator followed the last token
    /// detected by TryScan(), otherwise returns false.
    /// </summary>
    internal bool GetQuoted()
    {
        return m_quotedString;
    }

    #endregion

    public System.String ReadToken()
    {
        // Unlike TryScan, running out of data throws here instead of returning false.
        if (!TryScan(false))
            throw new InvalidOperationException("Data expected in the source string");
        return CurrentToken();
    }

    public System.String NextToken(bool allowQuotes)
    {
        if (!TryScan(allowQuotes))
            throw new InvalidOperationException("Data expected in the source string");
        return CurrentToken();
    }
}

internal class IndirectReference : IEnabledState
{
    public readonly long ObjectNumber;
    public readonly int Y;
    PrimitiveStatus status;

    bool dirty;
    int revision;

    public IndirectReference(long x, int y)
    {
        this.ObjectNumber = x;
        this.Y = y;
    }

    public IndirectReference(System.String x, System.String y)
    {
        double x0;
        double y0;
        // Each part is parsed as a double with the Integer style, so only optional whitespace, a
        // sign and digits are accepted, and the value is then cast to Int32. If either part fails,
        // an ArgumentException is thrown.
        if (double.TryParse(x, NumberStyles.Integer, CultureInfo.InvariantCulture, out x0)
            && double.TryParse(y, NumberStyles.Integer, CultureInfo.InvariantCulture, out y0))
        {
            this.ObjectNumber = (System.Int32)x0;
            this.Y = (System.Int32)y0;
        }
        else
        {
            throw new ArgumentException("Invalid points representation.", "points");
        }
    }

    /// <summary>
    /// Status, Flag and Revision only store what is assigned and play no part in equality or
    /// hashing.
    /// </summary>
    public PrimitiveStatus Status
    {
        get { return status; }
        set { status = value; }
    }

    public bool Flag
    {
        get
        {
            return this.dirty;
        }
        set
        {
            this.dirty = value;
        }
    }

    public int Revision
    {
        get
        {
            return this.revision;
        }
        set
        {
            this.revision = value;
        }
    }


    public override System.String ToString()
    {
        // For object number 12 and Y 0 this gives "12 0", the exact text that Save writes.
        return string.Format("{0} {1}", ObjectNumber, Y);
    }

    public override bool Equals(Object obj)
    {
        IndirectReference pp = obj as IndirectReference;
        // A null or a non-IndirectReference argument gives false.
        if (IndirectReference.AreEqual(pp, null))
        {
            return false;
        }
        return pp.ObjectNumber == ObjectNumber && pp.Y == Y;
    }

    public override int GetHashCode()
    {
        unchecked
        {
            // The shift applies to the sum, (ObjectNumber + Y) << 24. For example, 1 and 0 give
            // 16777216. Unchecked lets the high bits drop when the long is cast to Int32. Equal
            // pairs always hash alike.
            return (System.Int32)(ObjectNumber + Y << 24);
        }
    }

    public static bool AreEqual(IndirectReference a, IndirectReference b)
    {
        // The same instance, or both null, counts as equal; exactly one null counts as unequal.
        if (object.ReferenceEquals(a, b))
        {
            return true;
        }
        else if ((object)a == null || (object)b == null)
        {
            return false;
        }
        return a.ObjectNumber == b.ObjectNumber && a.Y == b.Y;
    }

    public static bool AreNotEqual(IndirectReference a, IndirectReference b)
    {
        return !AreEqual(a, b);
    }

    public void Save(IStreamSource writer)
    {
        // Writes the "x y" text from ToString at the writer's current position.
        writer.Write(ToString());
    }
}
