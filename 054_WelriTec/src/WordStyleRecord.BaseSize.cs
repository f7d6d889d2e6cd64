// Written from its callers (WordStyleRecord, the .doc style record that CompoundDocumentFile.LoadStyles reads) and [MS-DOC]
// 2.9.260 Stdf (StdfBase and StdfPost2000): the fixed part of a style, RecordBuffer. Which field each accessor reads or writes is
// that of the twin rendering StyleRecord.cs (out), whose accessors have the same order and carry the field names (StyleId,
// IsScratch, IsInvalidHeight, HasUpe, IsMassCopy, StyleType, BaseStyleIndex, UpxEndOffset, UpxCount, NextStyleIndex,
// IsAutoRedefine, IsHidden, LinkedStyleIndex, IsLocked, IsPersonal, IsSemiHidden) and bit masks.
// The .doc reader's format error (BinaryDocException.cs): WordStyleRecord names it StyleException.
global using StyleException = BinaryDocException;
using System;

internal partial class WordStyleRecord
{
	// The style's Stdf (CreateBlock hands it to BinaryIoHelper to parse and write).
	private RecordBuffer pfo;
}

/// <summary>
/// Stdf: StdfBase (10 bytes: sti and flags, stk and istdBase, cupx and istdNext, bchUpe, grfstd) followed by StdfPost2000
/// (8 bytes: istdLink and fHasOriginalStyle, rsid, iftcHtml and iPriority). A record read from a file whose style sheet
/// gives a 10-byte base (cbSTDBaseInFile) keeps StdfPost2000 zero.
/// </summary>
[CLSCompliant(false)]
internal class RecordBuffer : ByteBlock
{
	private const int BaseSize = 10;

	private const int FullSize = 18;

	private ushort flags0;

	private ushort flags1;

	private ushort flags2;

	private ushort upeOffset;

	private ushort styleFlags;

	private ushort linkFlags;

	private uint rsid;

	private ushort htmlFlags;

	// The size of the record as it is written.
	internal int __n5feceb66ffc86f38d952786c()
	{
		return FullSize;
	}

	internal override int GetSize()
	{
		return FullSize;
	}

	internal override void Parse(byte[] buffer, int offset)
	{
		this.pwz();
		int length = buffer.Length - offset;
		if (length < BaseSize)
		{
			return;
		}
		flags0 = BitConverter.ToUInt16(buffer, offset);
		flags1 = BitConverter.ToUInt16(buffer, offset + 2);
		flags2 = BitConverter.ToUInt16(buffer, offset + 4);
		upeOffset = BitConverter.ToUInt16(buffer, offset + 6);
		styleFlags = BitConverter.ToUInt16(buffer, offset + 8);
		if (length >= FullSize)
		{
			linkFlags = BitConverter.ToUInt16(buffer, offset + 10);
			rsid = BitConverter.ToUInt32(buffer, offset + 12);
			htmlFlags = BitConverter.ToUInt16(buffer, offset + 16);
		}
	}

	internal override int WriteTo(byte[] buffer, int offset)
	{
		Put(buffer, offset, flags0);
		Put(buffer, offset + 2, flags1);
		Put(buffer, offset + 4, flags2);
		Put(buffer, offset + 6, upeOffset);
		Put(buffer, offset + 8, styleFlags);
		Put(buffer, offset + 10, linkFlags);
		Array.Copy(BitConverter.GetBytes(rsid), 0, buffer, offset + 12, 4);
		Put(buffer, offset + 16, htmlFlags);
		return offset + FullSize;
	}

	private static void Put(byte[] buffer, int offset, ushort value)
	{
		buffer[offset] = (byte)value;
		buffer[offset + 1] = (byte)(value >> 8);
	}

	private static bool Bit(ushort word, int bit)
	{
		return (word & (1 << bit)) != 0;
	}

	private static ushort Bit(ushort word, int bit, bool value)
	{
		return (ushort)(value ? word | (1 << bit) : word & ~(1 << bit));
	}

	// Clears the record.
	internal void pwz()
	{
		flags0 = flags1 = flags2 = upeOffset = styleFlags = linkFlags = htmlFlags = 0;
		rsid = 0;
	}

	// sti (bits 0-11 of the first word).
	internal ushort pwv()
	{
		return (ushort)(flags0 & 0x0FFF);
	}

	internal void pww(ushort value)
	{
		flags0 = (ushort)((flags0 & 0xF000) | (value & 0x0FFF));
	}

	// fScratch (bit 12).
	internal bool pwx()
	{
		return Bit(flags0, 12);
	}

	internal void pww(bool value)
	{
		flags0 = Bit(flags0, 12, value);
	}

	// fInvalHeight (bit 13).
	internal bool pwy()
	{
		return Bit(flags0, 13);
	}

	internal void pwz(bool value)
	{
		flags0 = Bit(flags0, 13, value);
	}

	// fHasUpe (bit 14).
	internal bool pxa()
	{
		return Bit(flags0, 14);
	}

	internal void pxb(bool value)
	{
		flags0 = Bit(flags0, 14, value);
	}

	// fMassCopy (bit 15).
	internal bool pxc()
	{
		return Bit(flags0, 15);
	}

	internal void pxd(bool value)
	{
		flags0 = Bit(flags0, 15, value);
	}

	// stk, the style type (bits 0-3 of the second word).
	internal ushort pxe()
	{
		return (ushort)(flags1 & 0x000F);
	}

	internal void pxf(ushort value)
	{
		flags1 = (ushort)((flags1 & 0xFFF0) | (value & 0x000F));
	}

	// istdBase (bits 4-15 of the second word).
	internal ushort pxg()
	{
		return (ushort)(flags1 >> 4);
	}

	internal void pxh(ushort value)
	{
		flags1 = (ushort)((flags1 & 0x000F) | ((value & 0x0FFF) << 4));
	}

	// cupx, the number of UPXs (bits 0-3 of the third word).
	internal ushort pxi()
	{
		return (ushort)(flags2 & 0x000F);
	}

	internal void pxb(ushort value)
	{
		flags2 = (ushort)((flags2 & 0xFFF0) | (value & 0x000F));
	}

	// istdNext (bits 4-15 of the third word).
	internal ushort pxd()
	{
		return (ushort)(flags2 >> 4);
	}

	internal void pxc(ushort value)
	{
		flags2 = (ushort)((flags2 & 0x000F) | ((value & 0x0FFF) << 4));
	}

	// bchUpe, the offset of the UPXs.
	internal ushort pxb()
	{
		return upeOffset;
	}

	internal void pxd(ushort value)
	{
		upeOffset = value;
	}

	// grfstd: fAutoRedef (bit 0).
	internal bool pxj()
	{
		return Bit(styleFlags, 0);
	}

	internal void pxg(bool value)
	{
		styleFlags = Bit(styleFlags, 0, value);
	}

	// fHidden (bit 1).
	internal bool pxh()
	{
		return Bit(styleFlags, 1);
	}

	internal void pxc(bool value)
	{
		styleFlags = Bit(styleFlags, 1, value);
	}

	// fPersonal (bit 6).
	internal bool pxm()
	{
		return Bit(styleFlags, 6);
	}

	internal void pxk(bool value)
	{
		styleFlags = Bit(styleFlags, 6, value);
	}

	// fSemiHidden (bit 8).
	internal bool pxl()
	{
		return Bit(styleFlags, 8);
	}

	internal void pxf(bool value)
	{
		styleFlags = Bit(styleFlags, 8, value);
	}

	// fLocked (bit 9).
	internal bool pxf()
	{
		return Bit(styleFlags, 9);
	}

	internal void pxh(bool value)
	{
		styleFlags = Bit(styleFlags, 9, value);
	}

	// StdfPost2000: istdLink (bits 0-11).
	internal ushort pxk()
	{
		return (ushort)(linkFlags & 0x0FFF);
	}

	internal void pxg(ushort value)
	{
		linkFlags = (ushort)((linkFlags & 0xF000) | (value & 0x0FFF));
	}
}
