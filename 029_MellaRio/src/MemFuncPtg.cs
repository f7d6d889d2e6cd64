/*
 * Represents a formula token whose only payload is the length of a following sub-expression, held
 * as an unsigned 16-bit value. Its byte form takes the array from the base class and places the
 * length at index 1. InfillPTG reads the same two-byte length and advances the caller's offset
 * past it.
 */
using System;

/// <summary>
/// Represents 'tMemFunc' Ptg.
/// </summary>
[CLSCompliant(false)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tMemFunc1)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tMemFunc2)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tMemFunc3)]
internal class MemFuncPtg : MellaRio.Core.Parser.Biff_Records.Formula.Ptg
{
    #region Variables
    /// <summary>
    /// One token byte plus the two-byte length; GetSize returns this value for every version.
    /// </summary>
    private const int SIZE = 3;

    private ushort m_subExpressionLength;
    private byte[] m_data = new byte[2];
    #endregion

    #region Constructors
    public MemFuncPtg()
    {
    }

    public MemFuncPtg(int subExpressionLength)
    {
        // The range check keeps the value within ushort so the cast below cannot wrap; for
        // example, 70000 throws instead of becoming 4464.
        if (subExpressionLength < 0 || subExpressionLength > 65535)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        // Building from a length always uses the first of the three token codes.
        TokenCode = MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tMemFunc1;
        m_subExpressionLength = (ushort)subExpressionLength;
    }

    public MemFuncPtg(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version) : base(provider, offset, version)
    {
    }
    #endregion

    #region Properties
    public ushort SubExpressionLength
    {
        get
        {
            return m_subExpressionLength;
        }
        set
        {
            m_subExpressionLength = value;
        }
    }
    #endregion

    public override int GetSize(MellaRio.ExcelVersion version)
    {
        return 3;
    }

    public override string ToString(MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil, int row, int col, bool bR1C1, System.Globalization.NumberFormatInfo numberFormat, bool isForSerialization)
    {
        // The text is a fixed prefix followed by the length in decimal.
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + m_subExpressionLength;
    }

    public override byte[] ToByteArray(MellaRio.ExcelVersion version)
    {
        byte[] array = base.ToByteArray(version);
        // BitConverter uses the machine's byte order, which is little-endian on common platforms;
        // the copy overwrites bytes 1 and 2 of the array returned by the base.
        System.BitConverter.GetBytes(m_subExpressionLength).CopyTo(array, 1);
        return array;
    }

    public override void InfillPTG(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset, MellaRio.ExcelVersion version)
    {
        m_subExpressionLength = provider.ReadUInt16(offset);
        // Advancing by 2 leaves offset just past the length, where the caller continues reading.
        offset += 2;
    }
}
