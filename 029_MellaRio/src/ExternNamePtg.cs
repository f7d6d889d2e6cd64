/*
 * Formula token for an external name, registered under three token codes, holding an extern sheet
 * index and a one-based name index. It is built from raw data through the base constructor, from a
 * workbook name, or from two explicit indexes. ToByteArray places the sheet index at byte 1 and
 * the name index at byte 3 of the base bytes. InfillPTG reads the two indexes in that order and
 * skips the token's remaining bytes. GetRange turns the stored index back into the workbook's
 * zero-based name list position. Bounds and rectangle-based construction throw
 * NotSupportedException.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using System.Drawing;

[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tNameX2)]
[FormulaTokenAttribute(FormulaToken.tNameX1)]
[FormulaTokenAttribute(FormulaToken.tNameX3)]
class ExternNamePtg : Ptg, IFormulaRange, IRangeProvider
{
	#region Fields
	private ushort m_iExternSheetIndex;
	private ushort m_iNameIndex;//+1 
	#endregion

	#region Constructors

	public ExternNamePtg()
	{
	}

	public ExternNamePtg(DataProvider provider, int offset, ExcelVersion version) : base(provider, offset, version)
	{
	}

	public ExternNamePtg(string strName, IWorkbook book)
	{
		INamedRange name = book.Names[strName];
		if (name == null)
			throw new ArgumentNullException("Can not find " + strName + " name in the book.");

		// Stored one-based: a name with Index 0 is kept as 1, and GetRange subtracts the 1 again.
		m_iNameIndex = (ushort)(name.Index + 1);
		// The sheet index comes from the first token of the name's formula. Only an Area3DPtg or a
		// Reference3dToken supplies one; otherwise the index stays 0.
		Ptg ptg = ((XlsName)name).Record.Formula[0];
		if (ptg is Area3DPtg)
			m_iExternSheetIndex = ((Area3DPtg)ptg).Identifier;
		else if (ptg is Reference3dToken)
			m_iExternSheetIndex = ((Reference3dToken)ptg).Identifier;
	}

	public ExternNamePtg(int iSheetIndex, int iIndex)
	{
		m_iExternSheetIndex = (ushort)iSheetIndex;
		m_iNameIndex = (ushort)(iIndex + 1);
	}
	#endregion

	#region Properties
	public ushort NameIndex()
	{
		return m_iNameIndex;
	}

	public void SetNameIndex(ushort value)
	{
		m_iNameIndex = value;
	}

	public ushort ExternSheetIndex()
	{
		return m_iExternSheetIndex;
	}

	public void SetExternSheetIndex(ushort value)
	{
		m_iExternSheetIndex = value;
	}
	#endregion

	#region Methods
	public override int GetSize(ExcelVersion version)
	{
		// Seven bytes: the token code, two bytes of sheet index, two bytes of name index, and two
		// trailing bytes that this class neither writes nor reads.
		return 7;
	}
	public override string ToString(FormulaUtil formulaUtil, int iFirstRow, int iFirstColumn, bool isR1C1Ref, System.Globalization.NumberFormatInfo numberFormat, bool isVertical)
	{
		return ToString(formulaUtil, iFirstRow, iFirstColumn, isR1C1Ref, numberFormat, isVertical, null);
	}

	public string GetFormulaString(FormulaUtil util, int firstRow, int firstColumn, bool r1c1ref)
	{
		return ToString(util, firstRow, firstColumn, r1c1ref);
	}

	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] arrData = base.ToByteArray( version );
		// These copies overwrite bytes 1-2 and 3-4 of the base array and leave the token code at
		// byte 0 untouched.
		BitConverter.GetBytes(m_iExternSheetIndex).CopyTo(arrData,1);
		BitConverter.GetBytes(m_iNameIndex).CopyTo(arrData,3);
		return arrData;
	}

	public static FormulaToken GetNameXToken(int iVersion)
	{
        // Only versions 1, 2 and 3 map to a token, so 0 or 4 throws ArgumentOutOfRangeException.
        switch (iVersion)
        {
            case 1:
                return FormulaToken.tNameX1;
            case 2:
                return FormulaToken.tNameX2;
            case 3:
                return FormulaToken.tNameX3;
            default:
                throw new ArgumentOutOfRangeException( "tType" );
        }
	}

	public IXLSRange GetRange(IWorkbook workbook, IWorksheet worksheet)
	{
        if (workbook == null)
            throw new ArgumentNullException("workbook");
        XlsWorkbook book = (XlsWorkbook)workbook;
		// The workbook checks the extern sheet index before the name lookup. NameIndex() - 1
		// converts the stored one-based index back to the list position.
		book.CheckForInternalReference(ExternSheetIndex());
		XlsName name = (XlsName)book.Names[NameIndex() - 1];
		return name.RefersToRange;
	}

	public Rectangle GetBounds()
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// The explicit FormulaHolder members route to FromRectangle, which throws like the
	/// parameterless version does.
	/// </summary>
	Ptg FormulaHolder.CreatePtg(Rectangle bounds) => FromRectangle(bounds);
	Ptg FormulaHolder.CreatePtg() => throw new NotSupportedException();

	public Ptg FromRectangle(Rectangle rectangle)
	{
		throw new NotSupportedException();
	}

	#endregion

	#region Parse & Serialize
	public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
	{
		m_iExternSheetIndex = provider.ReadUInt16(offset);
		offset += 2;
		m_iNameIndex = provider.ReadUInt16(offset);
		// After the first read the cursor is 2 bytes in. Adding GetSize - 3 = 4 moves it 6 bytes
		// past the start, which together with the preceding token byte covers all 7 bytes.
		offset += GetSize(version) - 3;
	}
	#endregion
}
