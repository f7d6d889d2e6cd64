/*
 * Reads and writes a drawing client anchor in one of two layouts. The full layout is 18 bytes: a
 * 16-bit options word followed by four 32-bit words. The compact layout is 8 bytes and holds only
 * two of those words. Each word packs a column or row index in its low 16 bits and an offset in
 * its high 16 bits. The accessors expose the unpacked fields. The single-argument WriteContent
 * parses them from a stream, the four-argument overload packs and emits them, and GetStoreSize
 * reports the size chosen by esp.
 */
using System;
using System.IO;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecordAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtClientAnchor)]
[System.CLSCompliant(false)]
internal partial class ClientAnchorRecord : MsoRecordBase
{
	/// <summary>
	/// In the full layout, bits 0 and 1 of this word are overwritten from esn and eso on every
	/// write, so any value set for those two bits here is lost.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public ushort AnchorOptions()
	{
		return this.esm;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AnchorOptions(ushort value)
	{
		this.esm = value;
	}

	/// <summary>
	/// Visibility is stored inverted: eso is true when the anchor is not visible, and that stored
	/// value is what goes into bit 1 of the options word.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsVisible()
	{
		return !this.eso;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsVisible(bool value)
	{
		this.eso = !value;
	}

	/// <summary>
	/// Locking is stored inverted in the same way: esn is true when unlocked, and it maps to bit 0
	/// of the options word.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsLocked()
	{
		return !this.esn;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsLocked(bool value)
	{
		this.esn = !value;
	}

	/// <summary>
	/// Each index and offset gets 16 bits in its packed word when written.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public int LeftColumn()
	{
		return this.esu;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void LeftColumn(int value)
	{
		this.esu = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int RightColumn()
	{
		return this.esw;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RightColumn(int value)
	{
		this.esw = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int TopRow()
	{
		return this.esq;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void TopRow(int value)
	{
		this.esq = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int BottomRow()
	{
		return this.ess;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void BottomRow(int value)
	{
		this.ess = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int LeftOffset()
	{
		return this.esv;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void LeftOffset(int value)
	{
		this.esv = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int TopOffset()
	{
		return this.esr;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void TopOffset(int value)
	{
		this.esr = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int RightOffset()
	{
		return this.esx;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RightOffset(int value)
	{
		this.esx = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int BottomOffset()
	{
		return this.est;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void BottomOffset(int value)
	{
		this.est = value;
	}

	/// <summary>
	/// A compact anchor carries only the left column and top row with their offsets; reading one
	/// leaves the bottom row, right column and both of their offsets at zero.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsCompact()
	{
		return this.esp;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsCompact(bool value)
	{
		this.esp = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsHidden()
	{
		return this.esy;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsHidden(bool value)
	{
		this.esy = value;
	}

	public ClientAnchorRecord(MsoRecordBase parent) : base(parent)
	{
	}

	public ClientAnchorRecord(MsoRecordBase parent, byte[] data, int pos) : base(parent, data, pos)
	{
	}

	public override void WriteContent(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
	{
		// num holds the top row and top offset, num2 the bottom pair, num3 the left pair and num4
		// the right pair. For example, TopRow 3 with TopOffset 128 gives num = 0x00800003.
		uint num = 0u;
		uint num2 = 0u;
		uint num3 = 0u;
		uint num4 = 0u;
		BiffRecordRaw.SetBits(ref num, 65535u, (uint)this.esq);
		BiffRecordRaw.SetBits(ref num, 4294901760u, (uint)(this.esr << 16));
		BiffRecordRaw.SetBits(ref num2, 65535u, (uint)this.ess);
		BiffRecordRaw.SetBits(ref num2, 4294901760u, (uint)(this.est << 16));
		BiffRecordRaw.SetBits(ref num3, 65535u, (uint)this.esu);
		BiffRecordRaw.SetBits(ref num3, 4294901760u, (uint)(this.esv << 16));
		BiffRecordRaw.SetBits(ref num4, 65535u, (uint)this.esw);
		BiffRecordRaw.SetBits(ref num4, 4294901760u, (uint)(this.esx << 16));
		// Full layout: bits 0 and 1 of esm are refreshed from esn and eso first. Then the words go
		// out in the order options, left, top, right, bottom, and m_iLength is set to 18 to match.
		if (!this.esp)
		{
			this.m_iLength = 18;
			BiffRecordRaw.SetBitInVar(ref this.esm, this.esn, 0);
			BiffRecordRaw.SetBitInVar(ref this.esm, this.eso, 1);
			MsoRecordBase.esc(stream, this.esm);
			MsoRecordBase.esc(stream, num3);
			MsoRecordBase.esc(stream, num);
			MsoRecordBase.esc(stream, num4);
			MsoRecordBase.esc(stream, num2);
			return;
		}
		// Compact layout: only the left and top words are written, 8 bytes in all, with no options
		// word.
		this.m_iLength = 8;
		MsoRecordBase.esc(stream, num3);
		MsoRecordBase.esc(stream, num);
	}

	public override void WriteContent(Stream stream)
	{
		uint num;
		uint num2;
		uint num3;
		uint num4;
		// The layout follows the record length already held: exactly 8 means compact, and any
		// other length is parsed as the 18-byte form.
		this.esp = this.m_iLength == 8;
		// The right and bottom words start at zero, so the compact path decodes those fields to
		// zero.
		num2 = 0u;
		num4 = 0u;
		if (this.esp)
		{
			num3 = MsoRecordBase.esg(stream);
			num = MsoRecordBase.esg(stream);
		}
		else
		{
			this.esm = MsoRecordBase.__n6b86b273ff34fce19d6b804e(stream);
			// Bits 0 and 1 of the options word fill the inverted locked and visible flags.
			this.esn = BiffRecordRaw.GetBitFromVar(this.esm, 0);
			this.eso = BiffRecordRaw.GetBitFromVar(this.esm, 1);
			num3 = MsoRecordBase.esg(stream);
			num = MsoRecordBase.esg(stream);
			num4 = MsoRecordBase.esg(stream);
			num2 = MsoRecordBase.esg(stream);
		}
		// Each word is split back into its parts: the low 16 bits become the index, and the high
		// 16 bits are shifted down to become the offset. For example, 0x00800003 gives row 3 with
		// offset 128.
		this.esq = (int)BiffRecordRaw.GetBits(num, 65535u);
		this.esr = (int)(BiffRecordRaw.GetBits(num, 4294901760u) >> 16);
		this.ess = (int)BiffRecordRaw.GetBits(num2, 65535u);
		this.est = (int)(BiffRecordRaw.GetBits(num2, 4294901760u) >> 16);
		this.esu = (int)BiffRecordRaw.GetBits(num3, 65535u);
		this.esv = (int)(BiffRecordRaw.GetBits(num3, 4294901760u) >> 16);
		this.esw = (int)BiffRecordRaw.GetBits(num4, 65535u);
		this.esx = (int)(BiffRecordRaw.GetBits(num4, 4294901760u) >> 16);
	}

	/// <summary>
	/// Mirrors the lengths that WriteContent assigns: 18 for the full layout and 8 for compact. esp
	/// is the only input, so it must be set before the size is queried.
	/// </summary>
	public override int GetStoreSize(ExcelVersion version)
	{
		if (!this.esp)
		{
			return 18;
		}
		return 8;
	}
}
