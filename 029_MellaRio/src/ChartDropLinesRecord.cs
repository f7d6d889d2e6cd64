/*
 * Holds one two-byte style value for a chart record, reading it from the payload at the given
 * offset and writing it back, with a fixed stored size of two bytes. The value is kept as a raw
 * ushort and cast to and from DropLineStyleType by the accessor pair. Two records compare equal by
 * that value alone, and two nulls count as equal.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.IO;
using System.Runtime.CompilerServices;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.ChartChartLine)]
internal class ChartDropLinesRecord : BiffRecordRaw, IRecordStorage
{
	private const int DefaultRecordSize = 2;

	[FieldLayoutAttribute(0, 2)]
	private ushort m_dropLineStyle;

	[SpecialName]
	public DropLineStyleType GetDropLineStyle()
	{
		return (DropLineStyleType)m_dropLineStyle;
	}

	[SpecialName]
	public void SetDropLineStyle(DropLineStyleType value)
	{
		m_dropLineStyle = (ushort)value;
	}

	public ChartDropLinesRecord()
	{
	}

	public ChartDropLinesRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public ChartDropLinesRecord(int recordSize)
		: base(recordSize)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		m_dropLineStyle = provider.ReadUInt16(offset);
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, m_dropLineStyle);
		// The length is set to the two-byte payload just written, matching GetStoreSize.
		m_iLength = 2;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return 2;
	}

	[SpecialName]
	public static bool IsSameLine(ChartDropLinesRecord first, ChartDropLinesRecord second)
	{
		// The static object.Equals(x, null) tests for null without calling any member on a record
		// that may be null.
		bool firstIsNull = object.Equals(first, null);
		bool secondIsNull = object.Equals(second, null);
		if (firstIsNull && secondIsNull)
		{
			return true;
		}
		if (firstIsNull || secondIsNull)
		{
			return false;
		}
		return first.m_dropLineStyle == second.m_dropLineStyle;
	}

	[SpecialName]
	public static bool IsDifferentLine(ChartDropLinesRecord first, ChartDropLinesRecord second)
	{
		return !IsSameLine(first, second);
	}
}
