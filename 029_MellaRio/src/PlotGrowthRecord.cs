/*
 * Stores a chart plot-growth record as two unsigned 32-bit values: horizontal at offset 0, then
 * vertical at offset 4. That makes the data exactly 8 bytes. Both values default to 65536 unless
 * parsed or set. ParseStructure and InfillInternalData read and write the pair in the same order,
 * and every size member returns the same constant.
 */
using Spire.License;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.IO;

[RecordType(TBIFFRecord.ChartPlotGrowth)]
[CLSCompliant(false)]
internal class PlotGrowthRecord : BiffRecordRaw, IRecordStorage
{
	[FieldLayout(0, 4)]
	private uint horizontalGrowth = 65536u;
	[FieldLayout(4, 4)]
	private uint verticalGrowth = 65536u;

	public const int DataSize = 8;

	public uint HorizontalGrowth
	{
#region
		get { return horizontalGrowth; }
		set { horizontalGrowth = value; }
#endregion
				}

	public uint VerticalGrowth
	{
#region
		get { return verticalGrowth; }
		set { verticalGrowth = value; }
#endregion
					}

	public override int InternalSize
	{
		get { return DataSize; }
	}

	public override int RecordSize
	{
		get { return DataSize; }
	}
#region Methods
	public PlotGrowthRecord()
	{
	}


	public PlotGrowthRecord(Stream stream, out int LengthAdded)
		: base(stream, out LengthAdded)
	{
	}

	public PlotGrowthRecord(int value)
		: base(value)
	{
	}

	public override void ParseStructure(DataProvider provider, int position, int arrayLength, ExcelVersion version)
	{
		horizontalGrowth = provider.ReadUInt32(position);
		position += 4;
		verticalGrowth = provider.ReadUInt32(position);
	}

	public override void InfillInternalData(DataProvider provider, int position, ExcelVersion version)
	{
		// The length is set before writing and is always DataSize, because the layout has no
		// variable part.
		m_iLength = GetStoreSize(version);
		provider.WriteUInt32(position, horizontalGrowth);
		position += 4;
		provider.WriteUInt32(position, verticalGrowth);
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return DataSize;
	}
#endregion
}
