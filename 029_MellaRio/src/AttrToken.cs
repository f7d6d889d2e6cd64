/*
 * Models a formula attribute token whose state is an options byte aqwl, a 16-bit data word aqwm
 * and, when the goto bit is set, a ushort array aqwn. The flag accessors read and write single
 * bits of aqwl, while the space accessors split aqwm into a low byte and a high space count that
 * are only usable when the space bit is set. InfillPTG reads the token from a DataProvider, and
 * GetSize and ToByteArray write it back in the same layout. Evaluate and ToString turn space
 * tokens into runs of spaces.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Converter.Spreadsheet;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Implementation.Design;

[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tAttr)]
internal partial class AttrToken : FunctionVarPtg
{
	public AttrToken()
	{
		// Starts with no option bits set and a parameter count of 1.
		aqwl = 0;
		aqwm = 0;
		this.ParamCount(1);
		TokenCode = FormulaToken.tAttr;
	}

	public AttrToken(DataProvider A_0, int A_1, ExcelVersion A_2)
		: base(A_0, A_1, A_2)
	{
	}

	public AttrToken(byte A_0, ushort A_1)
	{
		TokenCode = FormulaToken.tAttr;
		aqwl = A_0;
		aqwm = A_1;
		byte value;
		// Only an options byte of exactly 1, the semi bit alone, gets a parameter count of 0; any
		// other value, including 0, gets 1.
		if (aqwl != 1)
		{
			value = 1;
		}
		else
		{
			value = 0;
		}
		this.ParamCount(value);
	}

	public AttrToken(int A_0, int A_1)
		: this((byte)A_0, (ushort)A_1)
	{
	}

	public byte Options()
	{
		return aqwl;
	}

	public ushort Data()
	{
		return aqwm;
	}

	public void Data(ushort A_0)
	{
		aqwm = A_0;
	}

	public int LowByte()
	{
		return aqwm & 0xFF;
	}

	[SpecialName]
	internal void LowByte(int A_0)
	{
		// Replaces only the low byte; for example aqwm 0x0304 with 0x07 gives 0x0307.
		aqwm = (ushort)((aqwm & 0xFF00) | (A_0 & 0xFF));
	}

	[SpecialName]
	public int SpaceCount()
	{
		if (HasSpace())
		{
			// The high byte holds the count, so aqwm 0x0304 gives 3; without the space bit the
			// result is -1.
			return aqwm >> 8;
		}
		return -1;
	}

	[SpecialName]
	public void SpaceCount(int A_0)
	{
		if (!HasSpace())
		{
			throw new NotSupportedException();
		}
		if (A_0 < 1 || A_0 > 255)
		{
			throw new ArgumentOutOfRangeException(b(175360u), b(175393u));
		}
		// Keeps the low byte and writes the count into the high byte: aqwm 0x0004 with a count of
		// 3 becomes 0x0304.
		aqwm = (ushort)(((aqwm & 0xFF) + (A_0 << 8)) & 0xFFFF);
	}

	[SpecialName]
	public bool HasExtraFlag()
	{
		if (HasSpace())
		{
			// Bit value 4 sits in the low byte, so writes through LowByte also change this flag.
			return (aqwm & 4) != 0;
		}
		return false;
	}

	[SpecialName]
	public void HasExtraFlag(bool A_0)
	{
		if (!HasSpace())
		{
			throw new NotSupportedException();
		}
		aqwm = (ushort)((!A_0) ? (aqwm & 0xFFFB) : (aqwm | 4));
	}

	[SpecialName]
	public bool HasSemi()
	{
		// Option flags use bit values 1, 2, 4, 8, 16, 32 and 64 of aqwl; each setter ORs its bit
		// in or masks it out, leaving the other bits unchanged.
		return (aqwl & 1) == 1;
	}

	[SpecialName]
	public void HasSemi(bool A_0)
	{
		if (A_0)
		{
			aqwl |= 1;
		}
		else
		{
			aqwl &= 254;
		}
	}

	[SpecialName]
	public bool HasIf()
	{
		return (aqwl & 2) == 2;
	}

	[SpecialName]
	public void HasIf(bool A_0)
	{
		if (A_0)
		{
			aqwl |= 2;
		}
		else
		{
			aqwl &= 253;
		}
	}

	[SpecialName]
	public bool HasGoto()
	{
		return (aqwl & 4) == 4;
	}

	[SpecialName]
	public void HasGoto(bool A_0)
	{
		if (A_0)
		{
			aqwl |= 4;
		}
		else
		{
			aqwl &= 251;
		}
	}

	public bool HasChoose()
	{
		return (aqwl & 8) == 8;
	}

	public void HasChoose(bool A_0)
	{
		if (A_0)
		{
			aqwl |= 8;
		}
		else
		{
			aqwl &= 247;
		}
	}

	[SpecialName]
	public bool HasSum()
	{
		return (aqwl & 0x10) == 16;
	}

	[SpecialName]
	public void HasSum(bool A_0)
	{
		if (A_0)
		{
			aqwl |= 16;
		}
		else
		{
			aqwl &= 239;
		}
	}

	public bool HasBaxcel()
	{
		return (aqwl & 0x20) == 32;
	}

	public void HasBaxcel(bool A_0)
	{
		if (A_0)
		{
			aqwl |= 32;
		}
		else
		{
			aqwl &= 223;
		}
	}

	[SpecialName]
	public bool HasSpace()
	{
		return (aqwl & 0x40) == 64;
	}

	[SpecialName]
	public void HasSpace(bool A_0)
	{
		if (A_0)
		{
			aqwl |= 64;
		}
		else
		{
			aqwl &= 191;
		}
	}

	public override int GetSize(ExcelVersion A_0)
	{
		if (HasGoto())
		{
			// Four bytes for the leading byte, options and data word, plus two per entry of aqwn;
			// three entries give 10.
			return 4 + aqwn.Length * 2;
		}
		return 4;
	}

	public override void Evaluate(FormulaUtil A_0, Stack<object> A_1, bool A_2)
	{
		// Without the space bit, a token with any option set defers to the base evaluation, while
		// an all-zero options byte leaves the stack untouched.
		if (!HasSpace())
		{
			if (aqwl != 0)
			{
				base.Evaluate(A_0, A_1, A_2);
			}
			return;
		}
		string value = new string(' ', SpaceCount());
		if (!HasExtraFlag())
		{
			// Without the extra flag the token itself goes on the stack.
			A_1.Push(this);
			return;
		}
		object obj = A_1.Pop();
		string text = obj.ToString();
		// If the top value ends with the b(47358u) text and starts with a space, it is set aside,
		// the spaces are appended to the value below it, and it is pushed back on top; otherwise
		// the spaces are appended to the top value itself.
		if (!text.EndsWith(b(47358u)) || text[0] != ' ')
		{
			obj = null;
		}
		else
		{
			text = A_1.Pop().ToString();
		}
		A_1.Push(text + value);
		if (obj != null)
		{
			A_1.Push(obj);
		}
	}

	public override string ToString(FormulaUtil A_0, int A_1, int A_2, bool A_3, NumberFormatInfo A_4, bool A_5)
	{
		// The flag checks run before the space check, so a token with both the space bit and, say,
		// the goto bit still yields the b(47375u) text.
		if (HasSum())
		{
			return b(47375u);
		}
		if (HasIf())
		{
			return b(47375u);
		}
		if (HasChoose())
		{
			return b(47375u);
		}
		if (HasGoto())
		{
			return b(47375u);
		}
		if (HasSpace())
		{
			int num = SpaceCount();
			return new string(' ', num);
		}
		// Any other nonzero options give the same text; an all-zero options byte gives an empty
		// string.
		if (aqwl != 0)
		{
			return b(47375u);
		}
		return string.Empty;
	}

	public override byte[] ToByteArray(ExcelVersion A_0)
	{
		byte[] array = new byte[GetSize(A_0)];
		int num = 0;
		// Same layout that InfillPTG reads: fixed byte 25, options, then the data word.
		array[num++] = 25;
		array[num++] = aqwl;
		Buffer.BlockCopy(BitConverter.GetBytes(aqwm), 0, array, num, 2);
		num += 2;
		if (HasGoto())
		{
			// BlockCopy counts bytes, so GetSize minus the 4 header bytes equals aqwn.Length * 2
			// and covers every element of aqwn.
			Buffer.BlockCopy(aqwn, 0, array, num, GetSize(A_0) - num);
		}
		return array;
	}

	public override void InfillPTG(DataProvider A_0, ref int A_1, ExcelVersion A_2)
	{
		int num = A_1;
		TokenCode = FormulaToken.tAttr;
		aqwl = A_0.ReadByte(A_1++);
		aqwm = A_0.ReadUInt16(A_1);
		A_1 += 2;
		if (HasGoto())
		{
			// With the goto bit, aqwm is the entry count minus one: aqwm 2 reads three 16-bit
			// values.
			int num2 = aqwm + 1;
			aqwn = new ushort[num2];
			int num3 = 0;
			while (num3 < num2)
			{
				aqwn[num3] = A_0.ReadUInt16(A_1);
				A_1 += 2;
				num3++;
			}
		}
		else
		{
			// Same rule as the two-argument constructor: only an options byte equal to 1 gives
			// zero parameters.
			this.ParamCount((byte)((aqwl == 1) ? 0u : 1u));
		}
		// Leaves the offset on the token's last byte rather than past it: a 4-byte token starting
		// at 10 leaves the offset at 13.
		A_1 = num + GetSize(A_2) - 1;
	}
}
