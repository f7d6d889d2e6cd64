/*
 * Models a formula token that carries a 16-bit count and is three bytes long: the token code byte
 * followed by that count. The count is read from the two bytes after the code in InfillPTG and
 * written back at byte 1 in ToByteArray, so both sides use the same layout. The count-taking
 * constructor accepts only 0 to 65535, which is the range the field can hold.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tMemFunc1)]
[FormulaTokenAttribute(FormulaToken.tMemFunc2)]
[FormulaTokenAttribute(FormulaToken.tMemFunc3)]
internal class MemFuncToken : Ptg
{
    /// <summary>
    /// One code byte plus the two-byte count.
    /// </summary>
    private const int TokenSize = 3;
    private ushort m_RefCount;
    private byte[] m_arrData = new byte[2];
    public MemFuncToken()
    {
    }
    /// <summary>
    /// Negative values and values above 0xFFFF are rejected before the cast to ushort, so they
    /// cannot wrap silently.
    /// </summary>
    public MemFuncToken(int externalReferenceCount)
    {
        if (externalReferenceCount < 0)
            throw new ArgumentOutOfRangeException("externalReferenceCount", "Cannot be negative");

        if (externalReferenceCount > 0xFFFF)
            throw new ArgumentOutOfRangeException("externalReferenceCount", "Cannot be more than 65535");

        TokenCode = FormulaToken.tMemFunc1;

        m_RefCount = (ushort)externalReferenceCount;
    }
    public MemFuncToken(MellaRio.Core.Parser.Biff_Records.DataProvider data, int iOffset, ExcelVersion version) : base(data, iOffset, version)
    {
    }
    [SpecialName]
    public ushort SubExpressionLength()
    {
        return m_RefCount;
    }
    [SpecialName]
    public void SetSubExpressionLength(ushort value)
    {
        m_RefCount = value;
    }
    public override int GetSize(ExcelVersion version)
    {
        return TokenSize;
    }
    public override string ToString(FormulaUtil util, int iRow, int iColumn, bool isR1C1, NumberFormatInfo numberFormat, bool useFunctionWithoutPrefix)
    {
        return "[" + m_RefCount;
    }
    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] data = base.ToByteArray(version);
        // BitConverter follows the platform byte order, and the count fills bytes 1 and 2 of the
        // three-byte token.
        BitConverter.GetBytes(m_RefCount).CopyTo(data, 1);
        return data;
    }
    public override void InfillPTG(MellaRio.Core.Parser.Biff_Records.DataProvider data, ref int iOffset, ExcelVersion version)
    {
        // Reads only the count, and advances past its two bytes.
        m_RefCount = data.ReadUInt16(iOffset);
        iOffset += 2;
    }
}
