// One external name of a linked book, DDE/OLE link or add-in (the EXTERNNAME record, 35), written from its callers.
using System;

internal partial class CellRecord3
{
	// The link (Hyperlink3) whose Entries() hold this name.
	private Hyperlink3 link;

	// Option flags as read and written at offset 0 (bit 1: built-in name; bit 8: OLE name).
	private ushort flags;

	// The 4 bytes at offset 2: the sheet index plus one (low word) or the OLE storage number.
	private int index;

	private string text;

	// What follows the name in the record (the formula or cached values).
	private byte[] data;

	// Code of a built-in name (the one byte read in place of the text when bit 1 is set).
	internal int sortOrder;

	internal CellRecord3(Hyperlink3 link)
	{
		this.link = link;
	}

	// The link the name belongs to (its Kind() tells an internal, external, DDE/OLE or add-in name).
	internal Hyperlink3 StringTable()
	{
		return this.link;
	}

	internal ushort Flags()
	{
		return this.flags;
	}

	internal void SetFlags(ushort value)
	{
		this.flags = value;
	}

	internal bool IsFlagOne()
	{
		return (this.flags & 1) != 0;
	}

	internal bool IsFlagEight()
	{
		return (this.flags & 8) != 0;
	}

	// Bits of a DDE/OLE link item, as the .xlsx external-link reader sets them (advise 2, picture 4, OLE 8).
	internal void SetAdvise(bool value)
	{
		this.SetFlag(2, value);
	}

	internal void SetPreferPicture(bool value)
	{
		this.SetFlag(4, value);
	}

	internal void SetOle(bool value)
	{
		this.SetFlag(8, value);
	}

	private void SetFlag(int bit, bool value)
	{
		this.flags = (ushort)(value ? (this.flags | bit) : (this.flags & ~bit));
	}

	internal int Index()
	{
		return this.index;
	}

	internal void SetIndex(int value)
	{
		this.index = value;
	}

	internal int RawIndex()
	{
		return this.index;
	}

	internal void SetRawIndex(int value)
	{
		this.index = value;
	}

	// Sheet index plus one; 0 when the name belongs to no sheet.
	internal int ShortIndex()
	{
		return this.index & 0xFFFF;
	}

	internal void SetCellIndex(int value)
	{
		this.index = value;
	}

	internal string Text()
	{
		return this.text;
	}

	internal void SetText(string value)
	{
		this.text = value;
	}

	internal byte[] Payload()
	{
		return this.data;
	}

	internal void SetPayload(byte[] value)
	{
		this.data = value;
	}

	internal byte[] Data()
	{
		return this.data;
	}

	internal void SetData(byte[] value)
	{
		this.data = value;
	}

	// Takes the flags, index, text and data of a name of another link (the link copies its entries so).
	internal void CopyFrom(CellRecord3 source)
	{
		this.flags = source.flags;
		this.index = source.index;
		this.text = source.text;
		this.sortOrder = source.sortOrder;
		this.data = source.data == null ? null : (byte[])source.data.Clone();
	}
}
