/*
 * Holds an 18-byte DVal record: a 16-bit flags word whose low three bits are also kept as separate
 * booleans, followed by two signed and two unsigned 32-bit values. ParseStructure reads this
 * layout in order and InfillInternalData writes it back in the same order. Equals checks the three
 * booleans and PrimaryValue through TertiaryValue.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordTypeAttribute(TBIFFRecord.DVal)]
[CLSCompliant(false)]
internal class ValueFlagsRecord : BiffRecordRaw
{
	[FieldLayoutAttribute(0, 2)]
	private ushort flags;

	[FieldLayoutAttribute(0, 0, TFieldType.Bit)]
	private bool firstFlag;

	[FieldLayoutAttribute(0, 1, TFieldType.Bit)]
	private bool secondFlag;

	[FieldLayoutAttribute(0, 2, TFieldType.Bit)]
	private bool thirdFlag;

	[FieldLayoutAttribute(2, 4, true)]
	private int primaryValue;

	[FieldLayoutAttribute(6, 4, true)]
	private int secondaryValue;

	/// <summary>
	/// Starts at uint.MaxValue, all bits set, for records built without parsing.
	/// </summary>
	[FieldLayoutAttribute(10, 4)]
	private uint tertiaryValue = uint.MaxValue;

	[FieldLayoutAttribute(14, 4)]
	private uint quaternaryValue;

	public ushort Flags => flags;

	public bool FirstFlag
	{
		get
		{
			return firstFlag;
		}
		set
		{
			firstFlag = value;
		}
	}

	public bool SecondFlag
	{
		get
		{
			return secondFlag;
		}
		set
		{
			secondFlag = value;
		}
	}

	public bool ThirdFlag
	{
		get
		{
			return thirdFlag;
		}
		set
		{
			thirdFlag = value;
		}
	}

	public int PrimaryValue
	{
		get
		{
			return primaryValue;
		}
		set
		{
			primaryValue = value;
		}
	}

	public int SecondaryValue
	{
		get
		{
			return secondaryValue;
		}
		set
		{
			secondaryValue = value;
		}
	}

	public uint TertiaryValue
	{
		get
		{
			return tertiaryValue;
		}
		set
		{
			tertiaryValue = value;
		}
	}

	public uint QuaternaryValue
	{
		get
		{
			return quaternaryValue;
		}
		set
		{
			quaternaryValue = value;
		}
	}

	/// <summary>
	/// Minimum and maximum are both 18 bytes, 2 for the flags word plus four 4-byte values, so the
	/// record has a fixed size.
	/// </summary>
	public override int MinimumRecordSize => 18;

	public override int MaximumRecordSize => StoreSize;
	public int StoreSize => 18;

	public ValueFlagsRecord()
	{
	}

	public ValueFlagsRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public ValueFlagsRecord(int size)
		: base(size)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		flags = provider.ReadUInt16(offset);
		firstFlag = provider.ReadBit(offset, 0);
		secondFlag = provider.ReadBit(offset, 1);
		thirdFlag = provider.ReadBit(offset, 2);
		offset += 2;
		primaryValue = provider.ReadInt32(offset);
		offset += 4;
		secondaryValue = provider.ReadInt32(offset);
		offset += 4;
		tertiaryValue = provider.ReadUInt32(offset);
		offset += 4;
		quaternaryValue = provider.ReadUInt32(offset);
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		m_iLength = GetStoreSize(version);
		// The booleans are then written into bits 0 to 2 of this same word, so values changed
		// through the setters after parsing take effect on write even though Flags itself has no
		// setter.
		provider.WriteUInt16(offset, flags);
		provider.WriteBit(offset, firstFlag, 0);
		provider.WriteBit(offset, secondFlag, 1);
		provider.WriteBit(offset, thirdFlag, 2);
		offset += 2;
		provider.WriteInt32(offset, primaryValue);
		offset += 4;
		provider.WriteInt32(offset, secondaryValue);
		offset += 4;
		provider.WriteUInt32(offset, tertiaryValue);
		offset += 4;
		provider.WriteUInt32(offset, quaternaryValue);
	}

	/// <summary>
	/// Two records are equal when their three booleans and first three 32-bit values match; the raw
	/// Flags word and QuaternaryValue are not compared.
	/// </summary>
	public override bool Equals(object obj)
	{
		ValueFlagsRecord other = obj as ValueFlagsRecord;
		if (other == null)
		{
			return false;
		}
		if (other.FirstFlag != FirstFlag)
		{
			return false;
		}
		if (other.SecondFlag != SecondFlag)
		{
			return false;
		}
		if (other.ThirdFlag != ThirdFlag)
		{
			return false;
		}
		if (other.PrimaryValue != PrimaryValue)
		{
			return false;
		}
		if (other.SecondaryValue != SecondaryValue)
		{
			return false;
		}
		return other.TertiaryValue == TertiaryValue;
	}

	public override int GetHashCode()
	{
		// Adds hash codes only of fields that Equals also compares, so records that are equal
		// always produce the same hash.
		return thirdFlag.GetHashCode() + secondFlag.GetHashCode() + secondFlag.GetHashCode() + primaryValue.GetHashCode() + secondaryValue.GetHashCode() + tertiaryValue.GetHashCode();
	}
}
