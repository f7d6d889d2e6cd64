/*
 * Models a formula token that refers to a defined name by a one-based index stored in 16 bits. The
 * constructors look up a name and store its zero-based Index plus one. Rendering, range lookup and
 * serialization subtract or keep that offset to match. Rendering checks the stored index against
 * the workbook's name collection before it returns the name text. Serialized, the token takes five
 * bytes, with the index written just after the code byte.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tName1)]
[FormulaTokenAttribute(FormulaToken.tName2)]
[FormulaTokenAttribute(FormulaToken.tName3)]
internal class NameToken : Ptg, IRangeResolver
{
    /// <summary>
    /// One-based, so 0 never points to a valid name.
    /// </summary>
    private ushort m_nameIndex;

    public NameToken()
    {
    }
    public NameToken(DataProvider data, int iOffset, ExcelVersion version) : base(data, iOffset, version)
    {
    }
    public NameToken(string trackerName, IWorkbook book)
    {
        INamedRange pkg = book.Names[trackerName];
        if (pkg == null)
            throw new ArgumentNullException("Can't find name " + trackerName + " in sheet");
        m_nameIndex = (ushort)(pkg.Index + 1);
    }
    /// <summary>
    /// A name defined on the worksheet wins over a workbook-level name with the same text; if
    /// neither exists, it throws.
    /// </summary>
    public NameToken(string trackerName, IWorkbook book, IWorksheet sheet)
    {
        INamedRange pkg;
        var xlsSheet = sheet as XlsWorksheet;
        if (xlsSheet.Names.Contains(trackerName))
            pkg = xlsSheet.Names[trackerName];
        else if (book.Names.Contains(trackerName))
            pkg = book.Names[trackerName];
        else
            throw new ArgumentException("Can't find name in sheet", trackerName);
        m_nameIndex = (ushort)(pkg.Index + 1);
    }
    /// <summary>
    /// Takes a zero-based index, e.g. 4 is stored as 5.
    /// </summary>
    public NameToken(int index)
    {
        m_nameIndex = (ushort)(index + 1);
    }
    /// <summary>
    /// The code byte and the two index bytes, plus two further bytes that InfillPTG skips.
    /// </summary>
    public override int GetSize(ExcelVersion version)
    {
        return 5;
    }
    [SpecialName]
    public ushort NameIndex()
    {
        return m_nameIndex;
    }
    [SpecialName]
    public void SetNameIndex(ushort value)
    {
        m_nameIndex = value;
    }
    public override string ToString()
    {
        return "name_index: " + m_nameIndex.ToString();
    }
    /// <summary>
    /// Without a FormulaUtil there is no workbook to look names up in, so the debug form
    /// "name_index: N" is returned.
    /// </summary>
    public override string ToString(FormulaUtil util, int iRow, int iColumn, bool isR1C1, NumberFormatInfo numberFormat, bool useFunctionWithoutPrefix)
    {
        if (util == null)
            return ToString();
        NameRangeCollection2 names = util.ParentWorkbook.Names as NameRangeCollection2;
        // The stored index must lie between 1 and CountEntries. With two names, index 3 fails here
        // because 2 <= 2. Index 0 passes this test, because 2 <= -1 is false, and is caught by the
        // next check.
        if (names.CountEntries <= m_nameIndex - 1)
            throw new FormulaArgumentException();
        if (m_nameIndex < 1)
            throw new FormulaArgumentException();
        return names.GetByIndex(m_nameIndex - 1).Name;
    }
    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] arr = base.ToByteArray(version);
        // The index goes into bytes 1 and 2, after the token code.
        BitConverter.GetBytes(m_nameIndex).CopyTo(arr, 1);
        return arr;
    }
    public static FormulaToken GetNameToken(int index)
    {
        switch (index)
        {
            case 1:
                return FormulaToken.tName1;
            case 2:
                return FormulaToken.tName2;
            case 3:
                return FormulaToken.tName3;
            default:
                throw new ArgumentOutOfRangeException("index");
        }
    }
    /// <summary>
    /// The stored index is converted back to zero-based; the result is null if the name does not
    /// implement IXLSRange.
    /// </summary>
    public IXLSRange GetRange(IWorkbook book, IWorksheet sheet)
    {
        if (book == null)
            throw new ArgumentNullException("workbook");
        var name = book.Names[this.NameIndex() - 1];
        return name as IXLSRange;
    }
    public Rectangle GetBounds()
    {
        throw new NotSupportedException();
    }

    public override void InfillPTG(MellaRio.Core.Parser.Biff_Records.DataProvider data, ref int iOffset, ExcelVersion version)
    {
        m_nameIndex = data.ReadUInt16(iOffset);
        // Moves the offset by four bytes: the two index bytes plus the two bytes that follow them.
        iOffset = iOffset + (GetSize(version) - 1);
    }
}
