/*
 * Holds a chart record whose whole payload is one 16-bit line style. ParseStructure reads it and
 * InfillInternalData writes it back at the same offset. GetStoreSize and m_iLength both fix the
 * stored size at 2 bytes.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents a ChartChartLine record
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartChartLine)]
internal class ChartLineRecord : BiffRecordRaw, IRecordStorage
{
	private const int DefaultRecordSize = 2;

	[FieldLayout(0, 2)]
	private ushort m_lineStyle;

	public DropLineStyleType LineStyle
	{
		get
		{
			// The cast is unchecked, so any stored number is returned as a DropLineStyleType
			// without range checking.
			return (DropLineStyleType)m_lineStyle;
		}
		set
		{
			m_lineStyle = (ushort)value;
		}
	}

	public ChartLineRecord()
	{
	}

	public ChartLineRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public ChartLineRecord(int reserve)
		: base(reserve)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		m_lineStyle = provider.ReadUInt16(offset);
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, m_lineStyle);
		m_iLength = 2;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return 2;
	}

	public static bool AreEqual(ChartLineRecord first, ChartLineRecord second)
	{
		// object.Equals with null keeps the null tests away from any user-defined equality
		// operator; two nulls are equal, one null is not, and otherwise only the line style is
		// compared.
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
		return first.m_lineStyle == second.m_lineStyle;
	}

	public static bool AreNotEqual(ChartLineRecord first, ChartLineRecord second)
	{
		return !AreEqual(first, second);
	}
}
