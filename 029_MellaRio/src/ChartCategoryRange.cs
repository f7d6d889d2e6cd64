/*
 * Holds an 8-byte chart record made of four 16-bit words stored in firstRow, lastRow, firstColumn
 * and lastColumn. Three boolean flags come from bits 0 to 2 of the fourth word, at offset 6.
 * ParseStructure reads the words in order and then reads the flags from that same fourth word.
 * InfillInternalData writes the words, overwrites those three bits from the boolean fields and
 * sets m_iLength to 8. The LastRow and FirstColumn setters accept only 1 to 31999, FirstRow has no
 * check, and LastColumn is read-only.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// This record identifies various properties of a chart and the axis that defines it.
/// </summary>
[RecordType(TBIFFRecord.ChartCatserRange)]
[CLSCompliant(false)]
internal class ChartCategoryRange : BiffRecordRaw, IBiffRecordData, IRecordStorage
{
	#region Constants

	/// <summary>
	/// These are the inclusive bounds used by the LastRow and FirstColumn setters. FirstRow is not
	/// checked against them.
	/// </summary>
	private const int MinRangeValue = 1;

	private const int MaxRangeValue = 31999;

	/// <summary>
	/// Send to storage size of structure
	/// </summary>
	private const Int32 StoreSize = 8;
	#endregion

	#region Fields

	/// <summary>
	/// These flags and showLabels sit at offset 6, in the same word as lastColumn, with the second
	/// argument giving the bit index.
	/// </summary>
	[FieldLayout(6, 1, TFieldType.Bit)]
	private bool minimumFlag = false;

	[FieldLayout(6, 2, TFieldType.Bit)]
	private bool isCrossed = false;
	#endregion

	#region FirstRow
	public UInt16 FirstRow
	{
		get {return firstRow;}
		set
		{
			if (firstRow != value)
				firstRow = value;
		}
	}
	#endregion

	#region LastRow
	public UInt16 LastRow
	{
		get {return lastRow;}
		set
		{
			// For example, 0 or 32000 throws, while 1 and 31999 are accepted.
			if ((value < MinRangeValue)||(value > MaxRangeValue))
				throw new ArgumentOutOfRangeException("maximum", "maximum");
			if (lastRow != value)
				lastRow = value;
		}
	}
	#endregion

	#region FirstColumn
	public UInt16 FirstColumn
	{
		get {return firstColumn;}
		set
		{
			if ((value < MinRangeValue)||(value > MaxRangeValue))
				throw new ArgumentOutOfRangeException("FirstColumn", "FirstColumn");
			if (firstColumn != value)
				firstColumn = value;
		}
	}
	#endregion

	#region LastColumn
	public UInt16 LastColumn
	{
		// With no setter, lastColumn changes only through ParseStructure.
		get {return lastColumn;}
	}
	#endregion

	#region ShowLabels
	public bool ShowLabels
	{
		get {return showLabels;}
		set
		{
			if (showLabels != value)
				showLabels = value;
		}
	}
	#endregion

	#region MinimumFlag
	public bool MinimumFlag
	{
		get {return minimumFlag;}
		set
		{
			if (minimumFlag != value)
				minimumFlag = value;
		}
	}
	#endregion

	#region IsCrossed
	public bool IsCrossed
	{
		get {return isCrossed;}
		set
		{
			if (isCrossed != value)
				isCrossed = value;
		}
	}
	#endregion

	/// <summary>
	/// Defaults of 1 keep the range-checked values inside 1 to 31999 for a record that is never
	/// parsed.
	/// </summary>
	[FieldLayout(0, 2)]
	private UInt16 firstRow = 1;

	[FieldLayout(2, 2)]
	private UInt16 lastRow = 1;

	[FieldLayout(4, 2)]
	private UInt16 firstColumn = 1;

	[FieldLayout(6, 2)]
	private UInt16 lastColumn = 1;

	[FieldLayout(6, 0, TFieldType.Bit)]
	private bool showLabels = true;

	public ChartCategoryRange()
	{
	}

	public ChartCategoryRange(Stream itemStream, out Int32 length) : base(itemStream, out length)
	{
	}

	public ChartCategoryRange(int biffRecordCode) : base(biffRecordCode)
	{
	}

	#region HelperMethods
	/// <summary>
	/// Parses the structure.
	/// </summary>
	/// <param name="provider">The provider.</param>
	/// <param name="offset">The offset.</param>
	public override void ParseStructure(DataProvider provider, Int32 offset, Int32 itemSize, ExcelVersion version)
	{
		firstRow = provider.ReadUInt16(offset);
		offset += 2;
		lastRow = provider.ReadUInt16(offset);
		offset += 2;
		firstColumn = provider.ReadUInt16(offset);
		offset += 2;
		// lastColumn receives the whole word, flag bits included, because the flags below are read
		// from the same offset.
		lastColumn = provider.ReadUInt16(offset);

		showLabels		= provider.ReadBit(offset, 0);
		minimumFlag		= provider.ReadBit(offset, 1);
		isCrossed		= provider.ReadBit(offset, 2);
	}

	/// <summary>
	/// Writes the structure.
	/// </summary>
	/// <param name="provider">The provider.</param>
	/// <param name="offset">The offset.</param>
	public override void InfillInternalData(DataProvider provider, Int32 offset, ExcelVersion version)
	{
		// This is 8 for every version.
		m_iLength = GetStoreSize(version);

		provider.WriteUInt16(offset, firstRow);
		offset += 2;
		provider.WriteUInt16(offset, lastRow);
		offset += 2;
		provider.WriteUInt16(offset, firstColumn);
		offset += 2;
		provider.WriteUInt16(offset, lastColumn);

		// These writes replace bits 0 to 2 of the word just written with the boolean fields. For
		// example, lastColumn 8 with only showLabels true stores 9 in that word.
		provider.WriteBit(offset, showLabels,	0);
		provider.WriteBit(offset, minimumFlag, 1);
		provider.WriteBit(offset, isCrossed, 2);
	}

	/// <summary>
	/// Determines store size.
	/// </summary>
	/// <returns></returns>
	public override int GetStoreSize(ExcelVersion version)
	{
		return StoreSize;
	}
	#endregion

}
