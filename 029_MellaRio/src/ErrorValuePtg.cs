/*
 * A formula token for an Excel error value, stored as a one-byte code. A static constructor builds
 * two dictionaries that map error text to code and code to text. Constructors use them to build a
 * token from text, and ToString uses them to turn the code back into text. The token takes two
 * bytes: the token byte written by the base class, then the error code at index 1.
 */
using System.Collections.Generic;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[FormulaTokenAttribute(FormulaToken.tError)]
[RecordCodeAttribute2("#NULL!", 0)]
[RecordCodeAttribute2("#DIV/0!", 7)]
[RecordCodeAttribute2("#VALUE!", 15)]
[RecordCodeAttribute2("#NAME?", 29)]
[RecordCodeAttribute2("#NUM!", 36)]
[RecordCodeAttribute2("#N/A", 42)]
internal class ErrorValuePtg : Ptg
{
    #region Const

    public const string ERR_NA = "#N/A";

    #endregion

    #region Members

    public static readonly Dictionary<string, int> dicErrorCode;
    public static readonly Dictionary<int, string> dicErrorString;
    private byte _errorCode; // 1 byte

    #endregion

    #region .ctor

    static ErrorValuePtg()
    {
        const int DEF_ERROR_COUNT = 6;
        // This table repeats the class attributes. Names and codes must each be unique:
        // Dictionary.Add throws on a duplicate, which would make type initialization fail.
        RecordCodeAttribute2[] arrErrors = new RecordCodeAttribute2[DEF_ERROR_COUNT]{
                                                    new RecordCodeAttribute2("#NULL!", 0),
                                                    new RecordCodeAttribute2("#DIV/0!", 7),
                                                    new RecordCodeAttribute2("#VALUE!", 15),
                                                    new RecordCodeAttribute2("#NAME?", 29),
                                                    new RecordCodeAttribute2("#NUM!", 36),
                                                    new RecordCodeAttribute2("#N/A", 42)
                                                };

        dicErrorCode = new Dictionary<string, int>(DEF_ERROR_COUNT);
        dicErrorString = new Dictionary<int, string>(DEF_ERROR_COUNT);

        int iErrorIndex;
        int iCount = arrErrors.Length;

        for (iErrorIndex = 0; iErrorIndex < iCount; iErrorIndex++)
        {
            RecordCodeAttribute2 errorInfo = arrErrors[iErrorIndex];
            dicErrorCode.Add(errorInfo.Name, errorInfo.Code);
            dicErrorString.Add(errorInfo.Code, errorInfo.Name);
        }
    }

    public ErrorValuePtg()
    {
    }

    public ErrorValuePtg(DataProvider provider, int iOffset, ExcelVersion version)
        : base(provider, iOffset, version)
    { }

    /// <summary>
    /// The value is cast to byte, so 256 is stored as 0 and 300 as 44.
    /// </summary>
    public ErrorValuePtg(int value)
    {
        TokenCode = FormulaToken.tError;
        _errorCode = (byte)value;
    }

    /// <summary>
    /// The lookup is an exact, case-sensitive match, so text such as "#n/a" or any unlisted string
    /// throws KeyNotFoundException.
    /// </summary>
    public ErrorValuePtg(string errorText)
        : this(dicErrorCode[errorText])
    { }

    #endregion

    #region Properties

    public byte GetErrorCode()
    {
        return _errorCode;
    }

    public void SetErrorCode(byte value)
    {
        _errorCode = value;
    }

    #endregion

    #region OVERIDEN

    /// <summary>
    /// One byte for the token id plus one byte for the error code.
    /// </summary>
    public override int GetSize(ExcelVersion version)
    {
        return 2;
    }

    public override string ToString(FormulaUtil parsedClass, int rowIndex, int columnIndex, bool bWithoutSlash, NumberFormatInfo numberFormatInfo, bool bAddEqualSign)
    {
        string errorText;
        // A code with no entry, for example 3, is shown as "#N/A" rather than raising an error.
        if (!dicErrorString.TryGetValue(_errorCode, out errorText))
            return ERR_NA;
        else
            return errorText;
    }

    public override byte[] ToByteArray(ExcelVersion version)
    {
        const int DEF_ERROR_CODE_INDEX = 1;

        byte[] byteArray = base.ToByteArray(version);
        // The base array already holds the token byte at index 0; the error code fills index 1.
        byteArray[DEF_ERROR_CODE_INDEX] = _errorCode;

        return byteArray;
    }

    public override void InfillPTG(DataProvider provider, ref int iOffset, ExcelVersion version)
    {
        // Reads exactly one byte and advances the caller's offset past it.
        _errorCode = provider.ReadByte(iOffset++);
    }

    #endregion
}
