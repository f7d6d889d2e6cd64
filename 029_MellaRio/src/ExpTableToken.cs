/*
 * Represents the tExp and tTbl formula tokens, which carry two integers. Values come in through
 * the two-int constructor or InfillPTG and go out through ToByteArray and ToString. The field
 * width and the total size depend on the file version: 2-byte fields for 97-2003 and 4-byte fields
 * for 2007, 2010 and 2013. Both boolean properties are fixed at true, and their setters refuse any
 * change.
 */
using System;
using System.Drawing;
using System.Globalization;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using CellsColor = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor;

[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tExp)]
[FormulaTokenAttribute(FormulaToken.tTbl)]
internal class ExpTableToken : FormulaPtg
{
	public ExpTableToken()
	{
	}

	public ExpTableToken(DataProvider A_0, int A_1, MellaRio.ExcelVersion A_2)
		: base(A_0, A_1, A_2)
	{
	}

	public ExpTableToken(int A_0, int A_1)
	{
		__nef2d127de37b942baad06145(A_0);
		__ne7f6c011776e8db7cd330b54(A_1);
	}

	public override bool __n7902699be42c8a8e46fbbb45()
	{
		return true;
	}

	/// <summary>
	/// The value is fixed at true, so any assignment throws NotSupportedException.
	/// </summary>
	public override void __n4b227777d4dd1fc61c6f884f(bool A_0)
	{
		throw new NotSupportedException();
	}

	public override bool __nef2d127de37b942baad06145()
	{
		return true;
	}

	public override void __n4e07408562bedb8b60ce05c1(bool A_0)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Size is one token-code byte plus two fields: 1 + 2 + 2 = 5 for 97-2003 and 1 + 4 + 4 = 9 for
	/// the later versions. Any other version throws.
	/// </summary>
	public override int GetSize(MellaRio.ExcelVersion A_0)
	{
		switch (A_0)
		{
			case MellaRio.ExcelVersion.Version97to2003:
				return 5;
			case MellaRio.ExcelVersion.Version2007:
			case MellaRio.ExcelVersion.Version2010:
			case MellaRio.ExcelVersion.Version2013:
				return 9;
		}
		throw new ArgumentOutOfRangeException(CellsColor.b("", 15));
	}

	public override string ToString(FormulaUtil A_0, int A_1, int A_2, bool A_3, NumberFormatInfo A_4, bool A_5)
	{
		// Both stored values are zero-based, so 1 is added to each before CellAddressEncoder.abbf
		// builds the address text. That text is wrapped in the same fixed text on both sides.
		return CellsColor.b("", 13) + CellAddressEncoder.abbf(__n2c624232cdd221771294dfbb() + 1, __n19581e27de7ced00ff1ce50b() + 1) + CellsColor.b("", 13);
	}

	public override byte[] ToByteArray(MellaRio.ExcelVersion A_0)
	{
		byte[] array = new byte[GetSize(A_0)];
		array[0] = (byte)TokenCode;
		switch (A_0)
		{
			case MellaRio.ExcelVersion.Version97to2003:
				// BIFF8 keeps only the low 16 bits of each value, and BitConverter writes them in
				// the machine's byte order.
				BitConverter.GetBytes((ushort)__n19581e27de7ced00ff1ce50b()).CopyTo(array, 1);
				BitConverter.GetBytes((ushort)__n2c624232cdd221771294dfbb()).CopyTo(array, 3);
				break;
			case MellaRio.ExcelVersion.Version2007:
			case MellaRio.ExcelVersion.Version2010:
			case MellaRio.ExcelVersion.Version2013:
				{
					int num = 1;
					BitConverter.GetBytes(__n19581e27de7ced00ff1ce50b()).CopyTo(array, num);
					num += 4;
					BitConverter.GetBytes(__n2c624232cdd221771294dfbb()).CopyTo(array, num);
					break;
				}
			default:
				throw new ArgumentOutOfRangeException(CellsColor.b("", 3));
		}
		return array;
	}

	public override FormulaToken __n4b227777d4dd1fc61c6f884f()
	{
		return FormulaToken.tRef2;
	}

	protected override Ptg __n4e07408562bedb8b60ce05c1(FormulaPtg A_0, int A_1, Rectangle A_2, int A_3, int A_4, int A_5, XlsWorkbook A_6)
	{
		// Only the last three arguments are used, and Offset does the shift itself.
		return Offset(A_4, A_5, A_6);
	}

	/// <summary>
	/// A_1 points at the first field and is advanced past the bytes read: 4 for 97-2003 and 8 for
	/// the later versions. For any other version nothing is read and A_1 stays put.
	/// </summary>
	public override void InfillPTG(DataProvider A_0, ref int A_1, MellaRio.ExcelVersion A_2)
	{
		switch (A_2)
		{
			case MellaRio.ExcelVersion.Version97to2003:
				__nef2d127de37b942baad06145((int)A_0.ReadUInt16(A_1));
				A_1 += 2;
				// Two bytes are read and consumed, but the cast keeps only the low byte, so 0x0105
				// is stored as 5.
				__ne7f6c011776e8db7cd330b54((int)(byte)A_0.ReadUInt16(A_1));
				A_1 += 2;
				break;
			case MellaRio.ExcelVersion.Version2007:
				__nef2d127de37b942baad06145(A_0.ReadInt32(A_1));
				A_1 += 4;
				__ne7f6c011776e8db7cd330b54(A_0.ReadInt32(A_1));
				A_1 += 4;
				break;
			case MellaRio.ExcelVersion.Version2010:
			case MellaRio.ExcelVersion.Version2013:
				__nef2d127de37b942baad06145(A_0.ReadInt32(A_1));
				A_1 += 4;
				__ne7f6c011776e8db7cd330b54(A_0.ReadInt32(A_1));
				A_1 += 4;
				break;
			default:
				break;
		}
	}
}
