/*
 * Collects a run of numeric bytes from Data and parses it into NumericValue when the token
 * completes. FindMatch starts a token wherever NumberParser reports a numeric position.
 * AdvancePosition appends each consumed byte, ExtractSegment closes the token before the first
 * non-numeric byte, and NotifyOwner parses the collected text before handing off to the base.
 * Reset clears the characters between tokens.
 */
using System;
using System.Text;

internal class NumberCaptureFilter : PatternNode
{
    #region private fields
    private double _value;
    private StringBuilder token;
    #endregion
    #region constructor
    public NumberCaptureFilter(PatternNode parentTokenizer, Byte[] data)
        : base(parentTokenizer, data)
    {
        // No marker bytes are used; token boundaries come only from the NumberParser checks.
        this.StartMarkers = new byte[0][];
        this.EndMarkers = new byte[0][];
        token = new StringBuilder();
    }
    #endregion
    #region public methods
    public double NumericValue
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
        }
    }
    /// <summary>
    /// Resets the parsed value and the collected characters.
    /// </summary>
    public override void Reset()
    {
        // Double.MinValue marks that no number has been parsed yet.
        _value = Double.MinValue;
        token = new StringBuilder();
        base.Reset();
    }
    #endregion
    #region override methods
    protected override bool FindMatch(int globalByteIndex, out byte[] delimiter, out int tokenStart)
    {
        tokenStart = -1;
        delimiter = null;

        if (NumberParser.IsNumericAt(Data, globalByteIndex))
        {
            tokenStart = globalByteIndex;
            delimiter = new byte[0];
            return true;
        }
        return false;
    }
    protected override byte[] ExtractSegment(int pdfEncodedByteIndex, out int tokenEnd)
    {
        tokenEnd = -1;
        if (!NumberParser.IsNumericAt(Data, pdfEncodedByteIndex))
        {
            // The token ends on the byte before the non-numeric one, with an empty delimiter so
            // nothing extra is consumed; returning null means the run continues.
            tokenEnd = pdfEncodedByteIndex - 1;
            return new byte[0];
        }
        return null;
    }
    protected override void AdvancePosition(int index)
    {
        // Each byte becomes one ASCII character of the number text.
        token.Append(Encoding.ASCII.GetString(new[] { Data[index] }));
        base.AdvancePosition(index);
    }
    protected override void NotifyOwner()
    {
        // The value is parsed before the base notification, so the owner can read NumericValue
        // when it is notified.
        this._value = NumberParser.ParseNumber(token.ToString());
        base.NotifyOwner();
    }
    #endregion
}
