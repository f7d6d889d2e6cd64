using System;
using System.IO;
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet.Collections;
#pragma warning disable

internal class CellRecord4
{
	internal EntryList5 Workbook;

	internal ushort StyleIndex;

	internal ushort Flags;

	internal string SharedText;

	internal PivotField2 Record;

	private int itemIndex = -1;

	internal bool PendingUpdate;

	internal bool Dirty;

	internal bool Loaded;

	internal object Tag;

	internal CellRecord4(EntryList5 owner)
	{
		Workbook = owner;
		StyleIndex = 0;
	}

	internal CellRecord4(EntryList5 owner, PivotField2 record)
	{
		Workbook = owner;
		Record = record;
	}

	internal void CopyFrom(CellRecord4 source)
	{
		StyleIndex = source.StyleIndex;
		Flags = source.Flags;
		SharedText = source.SharedText;
	}

	[SpecialName]
	public bool IsPrimary()
	{
		return HasFlag(1);
	}

	[SpecialName]
	public void SetPrimary(bool value)
	{
		SetFlag(value, 1);
	}

	public void WriteCells(int offset)
	{
		if (offset >= 0)
		{
			int from = ItemIndex();
			int to = from + offset + 1;
			if (to >= Workbook.Count())
			{
				to = Workbook.Count() - 1;
			}
			Workbook.MoveItem(from, to);
		}
		else
		{
			int from = ItemIndex();
			int to = ItemIndex() + offset;
			if (to < 0)
			{
				to = 0;
			}
			Workbook.MoveAfter(from, to);
		}
	}

	[SpecialName]
	internal bool IsVisible()
	{
		return HasFlag(2);
	}

	[SpecialName]
	internal void SetVisible(bool value)
	{
		SetFlag(value, 2);
	}

	[SpecialName]
	internal bool IsCalculated()
	{
		return HasFlag(8);
	}

	[SpecialName]
	internal void SetCalculated(bool value)
	{
		SetFlag(value, 8);
	}

	[SpecialName]
	internal bool IsShared()
	{
		return HasFlag(16);
	}

	[SpecialName]
	internal void SetShared(bool value)
	{
		SetFlag(value, 16);
	}

	internal bool HasFlag(int flag)
	{
		return (Flags & flag) != 0;
	}

	internal void SetFlag(bool value, int flag)
	{
		Flags &= (ushort)(~flag);
		Flags = (ushort)(Flags | (value ? flag : 0));
	}

	[SpecialName]
	internal SheetRecord Table()
	{
		return Workbook.Owner.sxCache;
	}

	public string GetDisplayText()
	{
		object obj = GetValue();
		if (obj == null)
		{
			return "";
		}
		return obj.ToString();
	}

	public double GetNumber()
	{
		object obj = GetValue();
		if (obj == null)
		{
			return 0.0;
		}
		if (obj is double)
		{
			return (double)obj;
		}
		if (obj is int)
		{
			return (int)obj;
		}
		if (obj is DateTime)
		{
			return FormatDetector.ToSerialDate((DateTime)obj, false);
		}
		return 0.0;
	}

	public DateTime GetDateTime()
	{
		object obj = GetValue();
		if (obj == null)
		{
			return DateTime.MinValue;
		}
		if (obj is DateTime)
		{
			return (DateTime)obj;
		}
		if (obj is double)
		{
			return FormatDetector.ToDateTimeValue((double)obj, false);
		}
		if (obj is int)
		{
			return FormatDetector.ToDateTimeValue((double)(int)obj, false);
		}
		return DateTime.MinValue;
	}

	[SpecialName]
	public object GetValue()
	{
		SheetRecord table = Table();
		if (table != null && table.Range != null && table.Range.groupItems != null && itemIndex < table.Range.groupItems.Count && table.Range.groupItems[itemIndex] != null)
		{
			return ((SharedState)table.Range.groupItems[itemIndex]).Payload;
		}
		if (table == null || table.Items == null || itemIndex >= table.Items.Count || table.Items[itemIndex] == null)
		{
			return null;
		}
		return ((SharedState)table.Items[itemIndex]).Payload;
	}

#if MELLARIO_PIVOTITEMTEXT_UNUSED
	// called by nothing built (only by PivotField2.GetItemNames, itself unused); the field list's Strings is held nowhere
	[SpecialName]
	public string GetStringValue()
	{
		if (SharedText != null)
		{
			return SharedText;
		}
		if (ItemIndex() == -1)
		{
			SharedText = Workbook.Owner.sheet.Strings.Current();
			if (SharedText == null)
			{
				return RecordTableEnumerator.b("", 9);
			}
		}
		if (Table().IsCollapsed())
		{
			if (Table().Range == null)
			{
				return null;
			}
			if (Table().Range.groupItems == null)
			{
				return null;
			}
			if (Table().Range.groupItems[ItemIndex()] == null)
			{
				return null;
			}
			return ((SharedState)Table().Range.groupItems[itemIndex]).Payload.ToString();
		}
		if (Table().Items == null)
		{
			return null;
		}
		if (Table().Items[ItemIndex()] == null)
		{
			return null;
		}
		if (((SharedState)Table().Items[ItemIndex()]).Payload == null)
		{
			return null;
		}
		return ((SharedState)Table().Items[ItemIndex()]).Payload.ToString();
	}
#endif

	[SpecialName]
	internal string GetFallbackText()
	{
		if (SharedText != null)
		{
			return SharedText;
		}
		if (Table().Items[ItemIndex()] != null)
		{
			return ((SharedState)Table().Items[ItemIndex()]).Payload.ToString();
		}
		return RecordTableEnumerator.b("", 10);
	}

	[SpecialName]
	public int ItemIndex()
	{
		return itemIndex;
	}

	[SpecialName]
	public void SetItemIndex(int value)
	{
		itemIndex = value;
	}
}
internal class CellStyleTable
{
	internal uint Signature;

	internal ushort Length;

	internal ushort Reserved1;

	internal ushort Reserved2;

	internal ushort Reserved3;

	internal ushort Reserved4;

	internal ushort Reserved5;

	internal ushort Reserved6;

	internal ushort Reserved7;

	internal ushort Reserved8;

	internal ushort Reserved9;

	internal ushort Reserved10;

	internal ushort Reserved11;

	internal ushort Reserved12;

	internal ushort Reserved13;

	internal CellStyleTable(EndianReader reader)
	{
		Signature = reader.ReadUInt();
		Length = reader.ReadUShort();
		if (Signature == 20480)
		{
			return;
		}
		if (Signature != 65536)
		{
			throw new NotSupportedException(RecordTableEnumerator.b("", 5));
		}
		Reserved1 = reader.ReadUShort();
		Reserved2 = reader.ReadUShort();
		Reserved3 = reader.ReadUShort();
		Reserved4 = reader.ReadUShort();
		Reserved5 = reader.ReadUShort();
		Reserved6 = reader.ReadUShort();
		Reserved7 = reader.ReadUShort();
		Reserved8 = reader.ReadUShort();
		Reserved9 = reader.ReadUShort();
		Reserved10 = reader.ReadUShort();
		Reserved11 = reader.ReadUShort();
		Reserved12 = reader.ReadUShort();
		Reserved13 = reader.ReadUShort();
	}

	internal void WriteTo(EndianWriter writer)
	{
		writer.WriteUInt(Signature);
		writer.WriteUShort(Length);
		if (Signature == 20480)
		{
			return;
		}
		writer.WriteUShort(Reserved1);
		writer.WriteUShort(Reserved2);
		writer.WriteUShort(Reserved3);
		writer.WriteUShort(Reserved4);
		writer.WriteUShort(Reserved5);
		writer.WriteUShort(Reserved6);
		writer.WriteUShort(Reserved7);
		writer.WriteUShort(Reserved8);
		writer.WriteUShort(Reserved9);
		writer.WriteUShort(Reserved10);
		writer.WriteUShort(Reserved11);
		writer.WriteUShort(Reserved12);
		writer.WriteUShort(Reserved13);
	}

	internal MemoryStream ToMemoryStream()
	{
		MemoryStream memoryStream = new MemoryStream();
		EndianWriter writer = new EndianWriter(memoryStream);
		WriteTo(writer);
		writer.Flush();
		return memoryStream;
	}
}
internal class BitmapFileHeader
{
	internal const int HeaderSize = 14;

	internal ushort Signature = 19778;

	internal uint FileSize;

	internal ushort Reserved1;

	internal ushort Reserved2;

	internal uint DataOffset;

	internal BitmapFileHeader()
	{
	}

	internal void ReadFrom(BinaryReader reader)
	{
		Signature = reader.ReadUInt16();
		FileSize = reader.ReadUInt32();
		Reserved1 = reader.ReadUInt16();
		Reserved2 = reader.ReadUInt16();
		DataOffset = reader.ReadUInt32();
	}

	internal void WriteTo(BinaryWriter writer)
	{
		writer.Write(Signature);
		writer.Write(FileSize);
		writer.Write(Reserved1);
		writer.Write(Reserved2);
		writer.Write(DataOffset);
	}
}
