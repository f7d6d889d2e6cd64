using System;
using System.Text;
using Spire.DataExport.XLS.Formula;

/// <summary>
/// Represents Ptg for string operand.
/// </summary>
internal class StringToken : FormulaTokenBase
{
    #region Constant

    /// <summary>
    /// A quotation mark literal character.
    /// </summary>
    public const char QuoteChar = '"';

    #endregion

    #region Field

    /// <summary>
    /// The string value.
    /// </summary>
    private string _strvalue;

    /// <summary>
    /// Whether the string is Unicode?
    /// </summary>
    private bool _unicode;

    #endregion

    #region Logic

    /// <summary>
    /// Initializes a new instance of the <see cref="StringToken"/> class.
    /// </summary>
    public StringToken()
        : base(FormulaTokenCode.Str, 0x09, FormulaTokenType.Operand)
    {
    }

    #endregion

    /// <summary>
    /// Gets the string value.
    /// </summary>
    /// <value>The string value.</value>
    public string Text
    {
        get
        {
            return _strvalue;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the string is Unicode?
    /// </summary>
    /// <value><c>true</c> if the string is Unicode; otherwise, <c>false</c>.</value>
    public bool IsUnicode
    {
        get
        {
            return _unicode;
        }
    }

    #region Override

    /// <summary>
    /// Gets the length of the data in this Ptg.
    /// </summary>
    public override int DataSize
    {
        get
        {
            // _strvalue must be set first; a null value throws here.
            int length = _strvalue.Length;
            if (!_unicode)
            {
                // Three bytes of header plus one byte per character; "abc" gives 6, or 9 when
                // Unicode.
                return length + 3;
            }
            return length * 2 + 3;
        }
    }

    /// <summary>
    /// Create and set the Ptg from specified value.
    /// </summary>
    /// <param name="value">Represents Ptg value.</param>
    public override void SetFromObjs(object[] value)
    {
        // The text is set and marked Unicode, since Serialize always writes Unicode.
        _strvalue = (string)value[0];
        _unicode = true;
    }

    /// <summary>
    /// Create and set the Ptg from specified bytes.
    /// </summary>
    /// <param name="data">The bytes data.</param>
    /// <param name="index">The starting position.</param>
    public override void SetFromBytes(byte[] data, int index)
    {
        // The byte after the length is the Unicode flag; any value other than 1 is read as
        // single-byte text.
        _unicode = (data[index + 1] == 1);
        // The length is one byte, so a token holds at most 255 characters.
        byte length = data[index];
        _strvalue = CellAddress.DecodeText(_unicode, data, index + 2, length);
    }

    /// <summary>
    /// Convert this Ptg to byte array.
    /// </summary>
    /// <returns>Returns a byte array.</returns>
    public override byte[] Serialize()
    {
        // Three header bytes plus two per character; for "ab" the token is 7 bytes.
        byte[] rawData = new byte[_strvalue.Length * 2 + 3];
        rawData[0] = ByteCode;
        // The cast keeps only the low byte, so text longer than 255 characters writes a wrong
        // length.
        rawData[1] = (byte)_strvalue.Length;
        // Always Unicode to match the byte count reserved above, whatever IsUnicode reports.
        rawData[2] = 0x01; // the string is always written as a Unicode string.
        Encoding.Unicode.GetBytes(_strvalue).CopyTo(rawData, 3);
        return rawData;
    }

    /// <summary>
    /// Gets the value represented in this Ptg.
    /// </summary>
    /// <returns>The string value.</returns>
    public override string GetValue()
    {
        return _strvalue;
    }

    #endregion
}
