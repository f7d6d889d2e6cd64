// Written from its caller: the cell records of the .doc row descriptor TableLayout (TableLayout.3), which no
// built file declares. TableCell2 is a TC80 of sprmTDefTable (54792, [MS-DOC] 2.9.322: tcgrf, wWidth, brcTop, brcLeft,
// brcBottom, brcRight, 20 bytes, TableLayout.cellRecordSize) with the cell's border colours of sprmTCellBrcTopColor..
// RightColor (0xD61A-0xD61D, 54810-54813, named so in SprmCode.cs). TableLayout.ReadCellAttributes hands the four colour
// arrays to sii(uint), __n6b86..(uint), __n5fec..(uint), sie(uint) in sprm order (top, left, bottom, right), and
// WriteCellAttributes takes them back from sie(), sir(), sis(), sit() for the same sprms. The readable twin is 055
// TableCellDescriptor (the same TC80 with the same four colours, the tcgrf bits and the text direction mapping; not built,
// its base BinaryStreamHelper is out); the borders are the 054 rendering's Brc80 record BorderRecord. RowFormat2 is the
// cell padding record of sprmTCellPadding (54834, per cell) and sprmTCellPaddingDefault (54836, the row's default):
// [MS-DOC] CSSA (itcFirst, itcLim, grfbrc: top 1, left 2, bottom 4, right 8, ftsWidth, wWidth), twin 055 PaddingSprms
// (RowFormatSprmCodec.WritePaddings/ReadPaddings: left, right, top, bottom in twips). Which of TableLayout's border
// accessors sig()/sii()/siq()/sib() (NormalizeCellBorders) is which border, and which bytes of a Brc80 phv()/phx()/pid()/phz()
// read and set, no twin names: they are not written here.
using System;
using WelriTec.Documents;

[CLSCompliant(false)]
internal class TableCell2
{
	// The colour a cell border takes when no sprmTCellBrc*Color gives one (055 TableCellDescriptor, RowFormatSprmCodec.ReadBorderColors).
	internal const uint AutoColor = 4278190080u;

	private ushort flags;

	private short width;

	private BorderRecord topBorder = new BorderRecord();

	private BorderRecord leftBorder = new BorderRecord();

	private BorderRecord bottomBorder = new BorderRecord();

	private BorderRecord rightBorder = new BorderRecord();

	private uint topColor = AutoColor;

	private uint leftColor = AutoColor;

	private uint bottomColor = AutoColor;

	private uint rightColor = AutoColor;

	internal TableCell2()
	{
	}

	internal TableCell2(byte[] data, int offset)
	{
		flags = BitConverter.ToUInt16(data, offset);
		width = BitConverter.ToInt16(data, offset + 2);
		topBorder = new BorderRecord(data, offset + 4);
		leftBorder = new BorderRecord(data, offset + 8);
		bottomBorder = new BorderRecord(data, offset + 12);
		rightBorder = new BorderRecord(data, offset + 16);
	}

	// Writes the TC80 at offset (TableLayout.WriteBounds).
	internal void dvw(byte[] data, int offset)
	{
		BitConverter.GetBytes(flags).CopyTo(data, offset);
		BitConverter.GetBytes(width).CopyTo(data, offset + 2);
		topBorder.WriteCompact(data, offset + 4);
		leftBorder.WriteCompact(data, offset + 8);
		bottomBorder.WriteCompact(data, offset + 12);
		rightBorder.WriteCompact(data, offset + 16);
	}

	// sprmTCellBrcTopColor (54810).
	internal void sii(uint value)
	{
		topColor = value;
	}

	// sprmTCellBrcLeftColor (54811).
	internal void __n6b86b273ff34fce19d6b804e(uint value)
	{
		leftColor = value;
	}

	// sprmTCellBrcBottomColor (54812).
	internal void __n5feceb66ffc86f38d952786c(uint value)
	{
		bottomColor = value;
	}

	// sprmTCellBrcRightColor (54813).
	internal void sie(uint value)
	{
		rightColor = value;
	}

	internal uint sie()
	{
		return topColor;
	}

	internal uint sir()
	{
		return leftColor;
	}

	internal uint sis()
	{
		return bottomColor;
	}

	internal uint sit()
	{
		return rightColor;
	}

	internal BorderRecord TopBorder
	{
		get { return topBorder; }
	}

	internal BorderRecord LeftBorder
	{
		get { return leftBorder; }
	}

	internal BorderRecord BottomBorder
	{
		get { return bottomBorder; }
	}

	internal BorderRecord RightBorder
	{
		get { return rightBorder; }
	}

	// tcgrf bits ([MS-DOC] TCGRF, as 055 TableCellDescriptor): 0 fFirstMerged, 1 fMerged, 2 fVertical, 3 fBackward,
	// 4 fRotateFont, 5 fVertMerge, 6 fVertRestart, 7-8 vertAlign, 9-11 ftsWidth, 12 fFitText.
	internal bool FirstMerged
	{
		get { return GetFlag(0x1); }
		set { SetFlag(0x1, value); }
	}

	internal bool Merged
	{
		get { return GetFlag(0x2); }
		set { SetFlag(0x2, value); }
	}

	internal bool VerticallyMerged
	{
		get { return GetFlag(0x20); }
		set { SetFlag(0x20, value); }
	}

	internal bool VerticalRestart
	{
		get { return GetFlag(0x40); }
		set { SetFlag(0x40, value); }
	}

	internal bool FitText
	{
		get { return GetFlag(0x1000); }
		set { SetFlag(0x1000, value); }
	}

	internal byte VerticalAlignment
	{
		get { return (byte)((flags & 0x180) >> 7); }
		set { flags = (ushort)((flags & 0xFE7F) | ((value & 0x3) << 7)); }
	}

	// ftsWidth of wWidth.
	internal byte WidthUnit
	{
		get { return (byte)((flags & 0xE00) >> 9); }
		set { flags = (ushort)((flags & 0xF1FF) | ((value & 0x7) << 9)); }
	}

	internal short Width
	{
		get { return width; }
		set { width = value; }
	}

	// The text direction as fVertical, fBackward and fRotateFont (055 TableCellDescriptor.SetTextDirection); a direction not
	// listed clears the three bits.
	internal void SetTextDirection(TextDirection direction)
	{
		bool vertical = false;
		bool backward = false;
		bool rotateFont = false;
		switch (direction)
		{
		case TextDirection.LeftToRightRotated:
			vertical = true;
			backward = true;
			break;
		case TextDirection.TopToBottomRotated:
			rotateFont = true;
			break;
		case TextDirection.RightToLeft:
			vertical = true;
			break;
		case TextDirection.RightToLeftRotated:
			vertical = true;
			rotateFont = true;
			break;
		}
		SetFlag(0x4, vertical);
		SetFlag(0x8, backward);
		SetFlag(0x10, rotateFont);
	}

	private bool GetFlag(int mask)
	{
		return (flags & mask) != 0;
	}

	private void SetFlag(int mask, bool value)
	{
		flags = (ushort)(value ? (flags | mask) : (flags & ~mask));
	}
}

[CLSCompliant(false)]
internal class RowFormat2
{
	// grfbrc bits of the sides, [MS-DOC] CSSA.
	private const byte TopSide = 1;

	private const byte LeftSide = 2;

	private const byte BottomSide = 4;

	private const byte RightSide = 8;

	private static readonly byte[] Sides = new byte[4] { TopSide, LeftSide, BottomSide, RightSide };

	// The first cell the record applies to (itcFirst).
	private int cellIndex;

	// Per side (top, left, bottom, right): whether it is given, its ftsWidth and its width.
	private bool[] given = new bool[4];

	private byte[] units = new byte[4];

	private short[] widths = new short[4];

	internal RowFormat2()
	{
	}

	internal RowFormat2(WordSprm sprm)
	{
		byte[] operand = sprm.GetOperandBytes();
		if (operand != null && operand.Length > 0)
		{
			cellIndex = operand[0];
		}
		pan(sprm);
	}

	// Sets the cell the record applies to.
	internal void pan(int index)
	{
		cellIndex = index;
	}

	// Takes the sides a sprmTCellPadding/sprmTCellPaddingDefault gives (its CSSA), leaving the others as they are.
	internal void pan(WordSprm sprm)
	{
		byte[] operand = sprm.GetOperandBytes();
		if (operand == null || operand.Length < 6)
		{
			return;
		}
		for (int i = 0; i < Sides.Length; i++)
		{
			if ((operand[2] & Sides[i]) != 0)
			{
				given[i] = true;
				units[i] = operand[3];
				widths[i] = BitConverter.ToInt16(operand, 4);
			}
		}
	}

	// A copy (the same paddings for the next cells of an itcFirst..itcLim range).
	internal RowFormat2 pas()
	{
		RowFormat2 copy = new RowFormat2();
		copy.cellIndex = cellIndex;
		copy.given = (bool[])given.Clone();
		copy.units = (byte[])units.Clone();
		copy.widths = (short[])widths.Clone();
		return copy;
	}

	// No side is given: nothing to write.
	internal bool par()
	{
		for (int i = 0; i < given.Length; i++)
		{
			if (given[i])
			{
				return false;
			}
		}
		return true;
	}

	// Writes one sprm of the code per given side, for the cell at index (itcFirst index, itcLim index + 1).
	internal void pan(SprmCollection sprms, int code, int index)
	{
		for (int i = 0; i < Sides.Length; i++)
		{
			if (!given[i])
			{
				continue;
			}
			byte[] operand = new byte[6];
			operand[0] = (byte)index;
			operand[1] = (byte)(index + 1);
			operand[2] = Sides[i];
			operand[3] = units[i];
			BitConverter.GetBytes(widths[i]).CopyTo(operand, 4);
			WordSprm sprm = new WordSprm(code);
			sprm.SetOperandBytes(operand);
			sprms.Add(sprm);
		}
	}

	// The paddings in twips (ftsDxa, 3), as 055 RowFormatSprmCodec.WritePaddings sets them.
	internal void SetTop(short value)
	{
		SetSide(0, value);
	}

	internal void SetLeft(short value)
	{
		SetSide(1, value);
	}

	internal void SetBottom(short value)
	{
		SetSide(2, value);
	}

	internal void SetRight(short value)
	{
		SetSide(3, value);
	}

	private void SetSide(int side, short value)
	{
		given[side] = true;
		units[side] = 3;
		widths[side] = value;
	}
}
