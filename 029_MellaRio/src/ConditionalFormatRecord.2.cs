/*
 * Reads and writes a conditional-format header record laid out as two 16-bit fields (flags, then
 * enabled), one 8-byte address covering the whole area, a 16-bit rectangle count, and then 8 bytes
 * per rectangle. ParseStructure walks that layout in order and hands the count-driven tail to
 * ParseRanges, which appends each rectangle to the list. InfillInternalData writes the same layout
 * back, taking the count from the list rather than from the stored field. Clone gives the copy its
 * own list of rectangles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Spire.License;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.CondFMT)]
internal class ConditionalFormatRecord : BiffRecordRaw, ICloneable, IRecordStorage
{
	private const ushort DefaultSize = 14;
	private const int MinimumSize = 14;
	private const int RectangleSize = 8;
	[FieldLayout(0, 2)]
	private ushort flags;
	[FieldLayout(2, 2)]
	private ushort isEnabled = 1;
	private ushort rangeCount;
	private TAddr range = new TAddr();
	private List<Rectangle> ranges = new List<Rectangle>();

	public ushort Flags
	{
#region
		get { return flags; }
		set { flags = value; }
#endregion
		}

	public bool IsEnabled
	{
#region Propert_Get_Set
		get { return isEnabled == 1; }
		set { isEnabled = (ushort)(value ? 1 : 0); }
#endregion
				}

	public TAddr Range
	{
#region Property_Get_Set
		get { return range; }
		set { range = value; }
#endregion
		}

	public ushort RangeCount
	{
#region Property_Get_Set
		get { return rangeCount; }
		set { rangeCount = value; }
#endregion
		}

	public List<Rectangle> Ranges
	{
#region Property_Get_Set
		get { return ranges; }
		internal set { ranges = value; }
#endregion
	}

	/// <summary>
	/// Only the fixed 14-byte header is reported here; GetStoreSize adds the rectangles on top.
	/// </summary>
	public override int InternalSize
	{
		get { return 14; }
	}
#region Methods
	public ConditionalFormatRecord()
	{
	}

	public ConditionalFormatRecord(Stream stream, out int LengthAdded)
		: base(stream, out LengthAdded)
	{
	}


	public ConditionalFormatRecord(int value)
		: base(value)
	{
	}
	public override void ParseStructure(DataProvider provider, int position, int arrayLength, ExcelVersion version)
	{
		flags = provider.ReadUInt16(position);
		position += 2;
		isEnabled= provider.ReadUInt16(position);
		position += 2;
		range = provider.ReadAddr(position);
		position += 8;
		ParseRanges(provider, ref position);
	}

	public override void InfillInternalData(DataProvider provider, int position, ExcelVersion version)
	{
		// The count written is recomputed from the list, so a value set through RangeCount cannot
		// disagree with the rectangles that follow it.
		rangeCount = (ushort)ranges.Count;
		// For example, two rectangles give 14 + 2 * 8 = 30 bytes.
		m_iLength = GetStoreSize(version);
		provider.WriteUInt16(position, flags);
		provider.WriteUInt16(position + 2, isEnabled);
		position += 4;

		provider.WriteAddr(position, range);
		position += 8;
		provider.WriteUInt16(position, rangeCount);
		position += 2;

		for (int i = 0; i < ranges.Count; i++)
		{
			Rectangle rect = ranges[i];
			provider.WriteAddr(position, rect);
			position += 8;
		}
	}

	private void ParseRanges(DataProvider provider, ref int position)
	{
		rangeCount = provider.ReadUInt16(position);
		position += 2;

		for (int i = 0; i < rangeCount; i++)
		{
			ranges.Add(provider.ReadAddrAsRectangle(position));
			position += 8;
		}
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		// The 14 bytes are 2 (flags) + 2 (enabled) + 8 (address) + 2 (count).
		return MinimumSize + ranges.Count * RectangleSize;
	}

	public void AddRectangle(Rectangle rect)
	{
		ranges.Add(rect);
		// Keeps rangeCount in step with the list for rectangles added one by one.
		rangeCount++;
	}
#endregion
	#region ICloneable Members
	public override object Clone()
	{
		ConditionalFormatRecord cfh = (ConditionalFormatRecord)base.Clone();
		// A fresh list means edits to the clone's rectangles do not reach this record; Rectangle
		// is a struct, so each entry is copied by value.
		cfh.ranges = new List<Rectangle>(ranges.Count);
		for (int i = 0; i < ranges.Count; i++)
			cfh.AddRectangle(ranges[i]);
		return cfh;
	}
	#endregion
}
