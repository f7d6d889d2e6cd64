/*
 * Holds a list of advance-width and side-bearing pairs plus an array of bare side bearings, both
 * sized from counts fetched through iif(). ReadBody fills the two fields from the stream, or
 * leaves both empty when iih() returns true. Serialize writes them back big-endian when iih() is
 * true and otherwise defers to the base iii. IsLayoutValid rechecks the stored lengths against the
 * same counts, and both accessors call iil() before returning a field.
 */
using System.Collections.Generic;
using System.IO;

internal class HorizontalMetricsTable : FontTable
{
	public const string TableTag = "hmtx";

	public const string TableName = "hmtx";

	private HorizontalMetricsTable.HorizontalMetricList metrics;

	private short[] leftSideBearings;

	public HorizontalMetricsTable(FontFile font) : base(font)
	{
	}

	public HorizontalMetricsTable(TableRecord4 record, uint tag, uint offset, uint length) : base(record, tag, offset, length)
	{
	}

	public HorizontalMetricsTable.HorizontalMetricList Metrics()
	{
		this.iil();
		return this.metrics;
	}

	public short[] LeftSideBearings()
	{
		this.iil();
		return this.leftSideBearings;
	}

	internal override void WriteBody(FontStream stream)
	{
		base.iii(stream);
	}

	protected override void ReadBody(FontStream stream)
	{
		base.__n8b940be7fb78aaa6b6567dd7(stream);
		if (this.iih())
		{
			this.metrics = new HorizontalMetricsTable.HorizontalMetricList();
			this.leftSideBearings = new short[0];
			return;
		}
		// Seeks to the offset from iij() before the pair loop, so every read below advances from
		// there.
		stream.iiv((long)this.iij());
		int metricCount = this.iif().aslt().agpr();
		this.metrics = new HorizontalMetricsTable.HorizontalMetricList(metricCount);
		for (int i = 0; i < metricCount; i++)
		{
			// Each pair is read as an unsigned value then a signed one, in the struct's field
			// order.
			this.metrics.Add(new HorizontalMetricsTable.HorizontalMetric(stream.ijh(), stream.ije()));
		}
		// With amib() at 10 and agpr() at 4, four pairs are read and six bearings follow.
		int bearingCount = this.iif().aslp().amib() - this.iif().aslt().agpr();
		if (bearingCount < 0)
		{
			// A metric count above the glyph count leaves no bearings to read, so leftSideBearings
			// is empty.
			this.leftSideBearings = new short[0];
			return;
		}
		this.leftSideBearings = new short[bearingCount];
		for (int j = 0; j < bearingCount; j++)
		{
			// When iiu() returns true the loop stops, and entries not yet read keep their default
			// zero.
			if (stream.iiu())
			{
				return;
			}
			this.leftSideBearings[j] = stream.ijc();
		}
	}

	internal override void Serialize(out byte[] data, out uint length, out uint checksum)
	{
		if (this.iih())
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				BigEndianWriter writer = new BigEndianWriter((Stream)memoryStream, true);
				for (int i = 0; i < this.metrics.Count(); i++)
				{
					HorizontalMetricsTable.HorizontalMetric metric = this.metrics[i];
					writer.lcw(metric.AdvanceWidth);
					writer.lcy(metric.LeftSideBearing);
				}
				short[] bearings = this.leftSideBearings;
				for (int j = 0; j < bearings.Length; j++)
				{
					short bearing = bearings[j];
					writer.lcw(bearing);
				}
				// Hands the filled memory stream to iii to produce the data, length and checksum
				// outputs.
				this.iii(writer, memoryStream, out data, out length, out checksum);
			}
			return;
		}
		base.iii(out data, out length, out checksum);
	}

	internal override bool IsLayoutValid()
	{
		bool result = true;
		int metricCount = this.iif().aslt().agpr();
		if (this.metrics.Count() != metricCount)
		{
			result = false;
		}
		// Uses the same subtraction as ReadBody, so a negative result never matches the empty
		// array read for that case.
		int bearingCount = this.iif().aslp().amib() - this.iif().aslt().agpr();
		if (this.leftSideBearings.Length != bearingCount)
		{
			result = false;
		}
		return result;
	}

	public struct HorizontalMetric
	{
		public ushort AdvanceWidth;

		public short LeftSideBearing;

		public HorizontalMetric(ushort advanceWidth, short leftSideBearing)
		{
			this.LeftSideBearing = leftSideBearing;
			this.AdvanceWidth = advanceWidth;
		}
	}

	/// <summary>
	/// Thin wrapper over a List; Count and the indexer pass straight through, so an out-of-range
	/// index throws as List does.
	/// </summary>
	internal class HorizontalMetricList
	{
		private List<HorizontalMetricsTable.HorizontalMetric> items;

		public HorizontalMetricList(int capacity)
		{
			this.items = new List<HorizontalMetricsTable.HorizontalMetric>(capacity);
		}

		public HorizontalMetricList()
		{
			this.items = new List<HorizontalMetricsTable.HorizontalMetric>();
		}

		public int Count()
		{
			return this.items.Count;
		}

		public HorizontalMetricsTable.HorizontalMetric this[int index]
		{
			get
			{
				return this.items[index];
			}
			set
			{
				this.items[index] = value;
			}
		}

		public void Add(HorizontalMetricsTable.HorizontalMetric metric)
		{
			this.items.Add(metric);
		}
	}
}
