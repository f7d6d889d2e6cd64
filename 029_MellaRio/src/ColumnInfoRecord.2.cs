/*
 * Models a 12-byte column-formatting record: first and last column, width, XF index, an option
 * word with flag bits and a 3-bit outline level, and a trailing 16-bit value. ParseStructure and
 * InfillInternalData map these fields at fixed offsets. The flags are held both inside m_options
 * and as separate booleans. CompareTo orders records by formatting only, and ResetDefaults
 * restores the initial width and trailing value.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ColumnInfo)]
internal class ColumnInfoRecord : BiffRecordRaw, IComparable, IColumnInfo, IRecordStorage
{
	/// <summary>
	/// 1792 is 0x0700, bits 8 to 10 of the option word, giving outline levels 0 to 7.
	/// </summary>
	private const ushort OutlineLevelMask = 1792;

	private const int RecordSize = 12;

	[FieldLayout(0, 2)]
	private ushort m_firstColumn;

	[FieldLayout(2, 2)]
	private ushort m_lastColumn;

	[FieldLayout(4, 2)]
	private ushort m_columnWidth = 2340;

	[FieldLayout(6, 2)]
	private ushort m_xfIndex = 15;

	[FieldLayout(8, 2)]
	private ushort m_options;

	[FieldLayout(8, 0, TFieldType.Bit)]
	private bool m_isHidden;

	[FieldLayout(8, 2, TFieldType.Bit)]
	private bool m_isCustomWidth;

	[FieldLayout(8, 1, TFieldType.Bit)]
	private bool m_isBestFit;

	[FieldLayout(8, 3, TFieldType.Bit)]
	private bool m_isCollapsed;

	/// <summary>
	/// Offset 9 bit 4 is bit 12 of the option word at offset 8.
	/// </summary>
	[FieldLayout(9, 4, TFieldType.Bit)]
	private bool m_isPhonetic;

	[FieldLayout(10, 2)]
	private ushort m_extraValue = 4;

	public ushort ExtraValue
	{
		get
		{
			return m_extraValue;
		}
	}

	public ushort FirstColumn
	{
		get
		{
			return m_firstColumn;
		}
		set
		{
			m_firstColumn = value;
		}
	}

	public ushort LastColumn
	{
		get
		{
			return m_lastColumn;
		}
		set
		{
			m_lastColumn = value;
		}
	}

	public ushort ColumnWidth
	{
		get
		{
			return m_columnWidth;
		}
		set
		{
			m_columnWidth = value;
		}
	}

	public ushort XfIndex
	{
		get
		{
			return m_xfIndex;
		}
		set
		{
			m_xfIndex = value;
		}
	}

	public bool IsHidden
	{
		get
		{
			return m_isHidden;
		}
		set
		{
			m_isHidden = value;
		}
	}

	internal bool IsCustomWidth
	{
		get
		{
			return m_isCustomWidth;
		}
		set
		{
			m_isCustomWidth = value;
		}
	}

	internal bool IsBestFit
	{
		get
		{
			return m_isBestFit;
		}
		set
		{
			m_isBestFit = value;
		}
	}

	internal bool IsCollapsed
	{
		get
		{
			return m_isCollapsed;
		}
		set
		{
			m_isCollapsed = value;
		}
	}

	public ushort OutlineLevel
	{
		get
		{
			// Example: an option word of 0x0300 masks to 0x0300 and shifts down to level 3.
			return (ushort)(GetMaskedValue(m_options, OutlineLevelMask) >> 8);
		}
		set
		{
			// Levels above 7 would not fit the 3-bit mask, so they are rejected before m_options
			// is touched.
			if (value > 7)
			{
				throw new ArgumentOutOfRangeException();
			}
			SetMaskedValue(ref m_options, OutlineLevelMask, (ushort)(value << 8));
		}
	}

	public bool IsPhonetic
	{
		get
		{
			return m_isPhonetic;
		}
		set
		{
			m_isPhonetic = value;
		}
	}

	public override int MaximumRecordSize
	{
		get
		{
			return 10;
		}
	}

	public override int MinimumRecordSize
	{
		get
		{
			return 12;
		}
	}

	ushort IColumnInfo.ColumnIndex
	{
		get
		{
			return FirstColumn;
		}
		set
		{
			// Setting the single index through IColumnInfo collapses the range to one column; the
			// getter reports only FirstColumn.
			FirstColumn = value;
			LastColumn = value;
		}
	}

	public ColumnInfoRecord()
	{
	}

	public ColumnInfoRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public ColumnInfoRecord(int reserve)
		: base(reserve)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		m_firstColumn = provider.ReadUInt16(offset);
		m_lastColumn = provider.ReadUInt16(offset + 2);
		m_columnWidth = provider.ReadUInt16(offset + 4);
		m_xfIndex = provider.ReadUInt16(offset + 6);
		m_options = provider.ReadUInt16(offset + 8);
		m_isHidden = provider.ReadBit(offset + 8, 0);
		m_isBestFit = provider.ReadBit(offset + 8, 1);
		m_isCustomWidth = provider.ReadBit(offset + 8, 2);
		m_isCollapsed = provider.ReadBit(offset + 8, 3);
		m_isPhonetic = provider.ReadBit(offset + 9, 4);
		// The trailing value is read only when length exceeds 12; otherwise it keeps its current
		// value, which is 4 on a new instance.
		if (length > 12)
		{
			m_extraValue = provider.ReadUInt16(offset + 10);
		}
		m_iLength = MinimumRecordSize;
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, m_firstColumn);
		provider.WriteUInt16(offset + 2, m_lastColumn);
		provider.WriteUInt16(offset + 4, m_columnWidth);
		provider.WriteUInt16(offset + 6, m_xfIndex);
		// The whole option word is written first and the flag bits after it, so the booleans
		// override any differing bits in m_options; reversing the order would lose flag changes
		// made through the properties.
		provider.WriteUInt16(offset + 8, m_options);
		provider.WriteBit(offset + 8, m_isHidden, 0);
		provider.WriteBit(offset + 8, m_isBestFit, 1);
		provider.WriteBit(offset + 8, m_isCustomWidth, 2);
		provider.WriteBit(offset + 8, m_isCollapsed, 3);
		provider.WriteBit(offset + 9, m_isPhonetic, 4);
		provider.WriteUInt16(offset + 10, m_extraValue);
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return 12;
	}

	public int CompareTo(object obj)
	{
		// Any other object, including null, sorts as less than this record.
		if (!(obj is ColumnInfoRecord))
		{
			return -1;
		}
		ColumnInfoRecord other = (ColumnInfoRecord)obj;
		int result;
		// Keys are outline level, XF index, width, hidden, phonetic and trailing value, in that
		// order; column range and the best-fit, custom-width and collapsed flags are ignored, so
		// records with equal formatting compare as 0.
		if ((result = OutlineLevel.CompareTo(other.OutlineLevel)) != 0)
		{
			return result;
		}
		if ((result = m_xfIndex.CompareTo(other.m_xfIndex)) != 0)
		{
			return result;
		}
		if ((result = m_columnWidth.CompareTo(other.m_columnWidth)) != 0)
		{
			return result;
		}
		if ((result = m_isHidden.CompareTo(other.m_isHidden)) != 0)
		{
			return result;
		}
		if ((result = m_isPhonetic.CompareTo(other.m_isPhonetic)) != 0)
		{
			return result;
		}
		if ((result = m_extraValue.CompareTo(other.m_extraValue)) != 0)
		{
			return result;
		}
		return 0;
	}

	public void ResetDefaults()
	{
		m_columnWidth = 2340;
		// Clearing m_options also sets outline level to 0; XF index, column range and the
		// best-fit, custom-width and collapsed booleans are left as they are.
		m_options = 0;
		m_isHidden = false;
		m_isPhonetic = false;
		m_extraValue = 4;
	}
}
