/*
 * Represents a formula token that refers to a defined name, either in this workbook or in an
 * external one. It holds a book identifier and a 1-based name index, taking 7 bytes in total: the
 * token code, two ushorts and two trailing bytes. Rendering checks whether the identifier is
 * local. If it is, the name is shown with its sheet prefix when it belongs to another sheet; if
 * not, it is shown with the external workbook's URL and the extern name. GetRange resolves only
 * internal references.
 */
using System;
using System.Drawing;
using System.Globalization;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using RecordTableEnumerator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

[FormulaTokenAttribute(FormulaToken.tNameX1)]
[FormulaTokenAttribute(FormulaToken.tNameX2)]
[FormulaTokenAttribute(FormulaToken.tNameX3)]
[CLSCompliant(false)]
internal class NameReferencePtg : Ptg, IFormulaRenderer, IRangeResolver
{
	private ushort identifier;

	/// <summary>
	/// Stored 1-based: zero is rejected during rendering, and every lookup subtracts 1.
	/// </summary>
	private ushort nameIndex;

	public ushort NameIndex
	{
		get
		{
			return nameIndex;
		}
		set
		{
			nameIndex = value;
		}
	}

	public ushort Identifier
	{
		get
		{
			return identifier;
		}
		set
		{
			identifier = value;
		}
	}

	public NameReferencePtg()
	{
	}

	public NameReferencePtg(DataProvider provider, int offset, ExcelVersion version)
		: base(provider, offset, version)
	{
	}

	public NameReferencePtg(string strName, IWorkbook parent)
	{
		INamedRange namedRange = parent.Names[strName];
		if (namedRange == null)
		{
			// Throws when the name is unknown, and the message includes strName.
			throw new ArgumentNullException(RecordTableEnumerator.b("Dj^`x8*`zez`Zfk(fw'u(vnqK\u0001", 4) + strName + RecordTableEnumerator.b("0xPgn^Hywve&pu\u0019eKqv`fphzx&}a", 4));
		}
		// For example, a name at index 0 in the collection is stored as 1.
		nameIndex = (ushort)(namedRange.Index + 1);
		// The identifier comes from the name's first formula token. If that token is neither a 3-D
		// area nor a 3-D reference, identifier stays 0.
		Ptg ptg = ((XlsName)namedRange).Record.Formula[0];
		if (ptg is Area3DPtg)
		{
			identifier = ((Area3DPtg)ptg).Identifier;
		}
		else if (ptg is Reference3dToken)
		{
			identifier = ((Reference3dToken)ptg).Identifier;
		}
	}

	public NameReferencePtg(int bookIndex, int nameIndex)
	{
		identifier = (ushort)bookIndex;
		// Takes a 0-based nameIndex and stores it 1-based, the same as the string constructor
		// does.
		this.nameIndex = (ushort)(nameIndex + 1);
	}

	public override int GetSize(ExcelVersion version)
	{
		return 7;
	}

	public override string ToString(FormulaUtil formulaUtil, int row, int col, bool bR1C1, NumberFormatInfo numberInfo, bool isForSerialization)
	{
		return ToString(formulaUtil, row, col, bR1C1, numberInfo, isForSerialization, null);
	}

	public override string ToString(FormulaUtil formulaUtil, int row, int col, bool bR1C1, NumberFormatInfo numberInfo, bool isForSerialization, IWorksheet sheet)
	{
		if (formulaUtil == null)
		{
			// Without formula context, the raw index and identifier are formatted instead of a
			// resolved name.
			return string.Format(RecordTableEnumerator.b("Uw,wQe\u00127e7Tc\u000b$W\u0010Q<\u001aK)\u001cD9)g7\u001cbQ<\u0002\\9^d)", 11), nameIndex, identifier);
		}
		XlsWorkbook xlsWorkbook = (XlsWorkbook)formulaUtil.ParentWorkbook;
		if (xlsWorkbook.IsLocalReference(identifier))
		{
			// The bounds check runs before the zero check. An index past the collection throws,
			// and so does nameIndex 0, on the line after.
			if (((XlsWorkbook)formulaUtil.ParentWorkbook).InnerNamesColection.Count <= nameIndex - 1)
			{
				throw new FormulaArgumentException();
			}
			if (nameIndex >= 1)
			{
				INamedRange xlsName = ((XlsWorkbook)formulaUtil.ParentWorkbook).InnerNamesColection[nameIndex - 1];
				IWorksheet worksheet = xlsName.Worksheet;
				// A name scoped to a different sheet than the one being rendered gets that sheet's
				// name in the output; workbook-level names and names on the same sheet are
				// returned bare.
				if (worksheet != null && worksheet != sheet)
				{
					return string.Format(RecordTableEnumerator.b("|ng\u0006ri}\u0014pr~P?\\!1w=\u001e!L{", 8), worksheet.Name, xlsName.Name);
				}
				return xlsName.Name;
			}
			throw new FormulaArgumentException();
		}
		// Non-local identifiers are mapped to an external workbook position, and the extern name
		// is taken at the 0-based position nameIndex - 1.
		int bookIndex = xlsWorkbook.GetBookIndex(identifier);
		XlsExternWorkbook xlsExternWorkbook = xlsWorkbook.ExternWorkbooks[bookIndex];
		ExternName name = xlsExternWorkbook.ExternNames.GetEntryAt(nameIndex - 1);
		return string.Format(RecordTableEnumerator.b("`a|5\nr~P?\\#y=wkwj2HN/|t", 8), xlsExternWorkbook.URL, name.Name);
	}

	public string RenderFormula(FormulaUtil formulaUtil, int row, int col, bool bR1C1)
	{
		return ToString(formulaUtil, row, col, bR1C1);
	}

	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] array = base.ToByteArray(version);
		// Identifier bytes go at offsets 1 and 2, and the name index at 3 and 4, after the token
		// code byte that the base array holds at 0.
		BitConverter.GetBytes(identifier).CopyTo(array, 1);
		BitConverter.GetBytes(nameIndex).CopyTo(array, 3);
		return array;
	}

	public static FormulaToken GetTokenCode(int index)
	{
		// Maps 1, 2 and 3 to the three token variants this class handles; any other value throws.
		switch (index)
		{
		case 1:
			return FormulaToken.tNameX1;
		case 2:
			return FormulaToken.tNameX2;
		case 3:
			return FormulaToken.tNameX3;
		default:
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("\u0001D1\u0017[~7]\u0004}{_\u0011Gcy}[oorPh\u00122g46LU\u0002Xub\r#\bn\u0001U\u0017I\u0002_}o!Af~yz|", 8));
		}
	}

	public IXLSRange GetRange(IWorkbook book, IWorksheet sheet)
	{
		if (book == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("JL{L\u00120\u00012QGI\u0006S", 13));
		}
		XlsWorkbook xlsWorkbook = (XlsWorkbook)book;
		// The reference is checked as internal before the local names collection is indexed with
		// the 1-based index converted to 0-based.
		xlsWorkbook.CheckForInternalReference(Identifier);
		XlsName xlsName = (XlsName)xlsWorkbook.Names[NameIndex - 1];
		return xlsName.RefersToRange;
	}

	public Rectangle GetRectangle()
	{
		throw new NotSupportedException();
	}

	public Ptg UpdateRectangle(Rectangle rectangle)
	{
		throw new NotSupportedException();
	}

	public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
	{
		// The offset here points just past the token code byte. The identifier is read at the
		// offset and the name index 2 bytes later.
		identifier = provider.ReadUInt16(offset);
		offset += 2;
		nameIndex = provider.ReadUInt16(offset);
		// The offset advances by GetSize - 3 = 4, so it ends 6 bytes past where it started and
		// skips the two trailing bytes.
		offset += GetSize(version) - 3;
	}
}
