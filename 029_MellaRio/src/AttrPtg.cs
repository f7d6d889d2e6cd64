/*
 * Reads, writes, displays and evaluates an attribute formula token whose one-byte flag set (semi,
 * if, choose, goto, sum, Baxcel, space) decides how a two-byte packedValue is read. InfillPTG
 * fills attrFlags and packedValue from a DataProvider. For choose tokens it also reads
 * packedValue+1 offsets into choiceOffsets, and GetSize and ToByteArray rely on that array's
 * length. Space tokens keep a space count in the high byte of packedValue and a flag bit in its
 * low byte, and Calculate uses these to pad text on the stack. Other non-zero flag sets fall back
 * to FunctionVarPtg.Calculate.
 */
using System;

using System.Collections.Generic;
using System.Globalization;
using System.Text;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;


[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tAttr)]
internal partial class AttrPtg : FunctionVarPtg
{
	public AttrPtg()
	{
		attrFlags = 0;
		packedValue = 0;
		// A new token starts with no flags and one parameter, while the two-argument constructor
		// derives the count from the flags.
		SetParamCount((byte)1);
		TokenCode = FormulaToken.tAttr;
	}

	public AttrPtg(DataProvider A_0, int A_1, ExcelVersion A_2)
		: base(A_0, A_1, A_2)
	{
	}

	public AttrPtg(byte A_0, ushort A_1)
	{
		TokenCode = FormulaToken.tAttr;
		attrFlags = A_0;
		packedValue = A_1;
		// Only a flag set of exactly 1 (semi alone) takes no parameter, and any other value,
		// including 0, takes one; InfillPTG applies the same rule.
		SetParamCount((byte)(attrFlags != 1 ? 1 : 0));
	}

	/// <summary>
	/// The casts truncate each int, so 0x140 becomes flags 0x40.
	/// </summary>
	public AttrPtg(int A_0, int A_1)
		: this((byte)A_0, (ushort)A_1)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte GetAttrFlags()
	{
		return attrFlags;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ushort GetPackedValue()
	{
		return packedValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPackedValue(ushort A_0)
	{
		packedValue = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetLowByte()
	{
		return packedValue & 0xFF;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLowByte(int A_0)
	{
		// Replaces only the low eight bits and keeps the high byte; packedValue 0x0305 with A_0
		// 0x1FF gives 0x03FF.
		packedValue = (ushort)((packedValue & 0xFF00) | (A_0 & 0xFF));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetHighByte()
	{
		// The high byte is read as a count only for space tokens, and -1 marks every other kind.
		if (IsSpace())
		{
			return packedValue >> 8;
		}
		return -1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetHighByte(int A_0)
	{
		if (!IsSpace())
		{
			throw new NotSupportedException();
		}
		// The count is limited to 1..255 so it fits the high byte; a count of 3 with low byte 0x04
		// stores 0x0304.
		if (A_0 < 1 || A_0 > 255)
		{
			throw new ArgumentOutOfRangeException("space_1FHtf1", "space_1FHtf1");
		}
		packedValue = (ushort)((packedValue & 0xFF) | (A_0 << 8));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSpaceFlagSet()
	{
		if (IsSpace())
		{
			// The space flag is bit 0x4 of the low byte of packedValue, not a bit of attrFlags.
			return (packedValue & 4) != 0;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSpaceFlag(bool A_0)
	{
		if (!IsSpace())
		{
			throw new NotSupportedException();
		}
		packedValue = (ushort)(A_0 ? (packedValue | 0x4) : (packedValue & 0xFFFB));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSemi()
	{
		// Each kind is one bit of attrFlags: semi 1, if 2, choose 4, goto 8, sum 0x10, Baxcel
		// 0x20, space 0x40. Each setter ORs in its bit or masks out just that bit.
		return (attrFlags & 1) == 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSemi(bool A_0)
	{
		if (A_0)
		{
			attrFlags |= 1;
		}
		else
		{
			attrFlags &= 254;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsIf()
	{
		return (attrFlags & 2) == 2;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIf(bool A_0)
	{
		if (A_0)
		{
			attrFlags |= 2;
		}
		else
		{
			attrFlags &= 253;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsChoose()
	{
		return (attrFlags & 4) == 4;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetChoose(bool A_0)
	{
		if (A_0)
		{
			attrFlags |= 4;
		}
		else
		{
			attrFlags &= 251;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsGoto()
	{
		return (attrFlags & 8) == 8;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetGoto(bool A_0)
	{
		if (A_0)
		{
			attrFlags |= 8;
		}
		else
		{
			attrFlags &= 247;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSum()
	{
		return (attrFlags & 0x10) == 16;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSum(bool A_0)
	{
		if (A_0)
		{
			attrFlags |= 16;
		}
		else
		{
			attrFlags &= 239;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsBaxcel()
	{
		return (attrFlags & 0x20) == 32;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetBaxcel(bool A_0)
	{
		if (A_0)
		{
			attrFlags |= 32;
		}
		else
		{
			attrFlags &= 223;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSpace()
	{
		return (attrFlags & 0x40) == 64;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSpace(bool A_0)
	{
		if (A_0)
		{
			attrFlags |= 64;
		}
		else
		{
			attrFlags &= 191;
		}
	}

	public override int GetSize(ExcelVersion A_0)
	{
		if (IsChoose())
		{
			// A choose token adds two bytes per offset, so packedValue 2 yields three offsets and
			// a size of 10.
			return 4 + choiceOffsets.Length * 2;
		}
		return 4;
	}

	public override void Calculate(FormulaUtil A_0, Stack<object> A_1, bool A_2)
	{
		string text = null;
		object obj = null;
		string text2 = null;
		if (!IsSpace())
		{
			// A zero flag set contributes nothing to evaluation.
			if (attrFlags != 0)
			{
				base.Calculate(A_0, A_1, A_2);
			}
			return;
		}
		// GetHighByte is positive here because IsSpace held, so the padding string can be built.
		text = new string(' ', GetHighByte());
		if (!IsSpaceFlagSet())
		{
			// Without the space flag the token itself is pushed, leaving it for a later step to
			// consume.
			A_1.Push(this);
			return;
		}
		obj = A_1.Pop();
		text2 = obj.ToString();
		// When the top item passes this marker test, the padding goes on the item beneath it. The
		// popped top item is then pushed back so the stack order is kept.
		if (text2.EndsWith("space_9VZ2T0") && text2[0] == ' ')
		{
			text2 = A_1.Pop().ToString();
		}
		else
		{
			obj = null;
		}
		A_1.Push(text2 + text);
		if (obj != null)
		{
			A_1.Push(obj);
		}
	}

	public override string ToString(FormulaUtil A_0, int A_1, int A_2, bool A_3, NumberFormatInfo A_4, bool A_5)
	{
		// The checks run in a fixed order, so a token with several bits set is shown by the first
		// match: sum, if, goto, choose, then space.
		if (IsSum())
		{
			return "space_3IOUh35";
		}
		if (IsIf())
		{
			return "space_1AF8n";
		}
		if (IsGoto())
		{
			return "space_KbZM48";
		}
		if (IsChoose())
		{
			return "space_zubHk7";
		}
		if (IsSpace())
		{
			return new string(' ', GetHighByte());
		}
		if (attrFlags == 0)
		{
			return string.Empty;
		}
		return "space_FfPUl4";
	}

	public override byte[] ToByteArray(ExcelVersion A_0)
	{
		byte[] array = null;
		int num;
		array = new byte[GetSize(A_0)];
		num = 0;
		// Layout is a fixed leading byte 25, the flags byte, the two bytes of packedValue, then
		// the offsets for choose tokens; the offset copy length equals choiceOffsets.Length*2.
		array[num++] = 25;
		array[num++] = attrFlags;
		Buffer.BlockCopy(BitConverter.GetBytes(packedValue), 0, array, num, 2);
		num += 2;
		if (IsChoose())
		{
			Buffer.BlockCopy(choiceOffsets, 0, array, num, GetSize(A_0) - num);
		}
		return array;
	}

	public override void InfillPTG(DataProvider A_0, ref int A_1, ExcelVersion A_2)
	{
		// A_1 is expected to point at the flags byte, and num keeps that start for the final
		// position update.
		int num = A_1;
		TokenCode = FormulaToken.tAttr;
		attrFlags = A_0.ReadByte(A_1++);
		packedValue = A_0.ReadUInt16(A_1);
		A_1 += 2;
		if (IsChoose())
		{
			int num2 = packedValue + 1;
			choiceOffsets = new ushort[num2];
			for (int i = 0; i < num2; i++)
			{
				choiceOffsets[i] = A_0.ReadUInt16(A_1);
				A_1 += 2;
			}
		}
		else
		{
			// Same parameter rule as the two-argument constructor: flags of exactly 1 mean no
			// parameter.
			byte value = (byte)(attrFlags == 1 ? 0 : 1);
			SetParamCount(value);
		}
		// GetSize counts the leading byte that ToByteArray writes but this method does not read,
		// hence the -1. The result equals the bytes just consumed, num+3 for a plain token.
		A_1 = num + GetSize(A_2) - 1;
	}
}
