/*
 * Holds a font's horizontal metrics table, with advance/bearing pairs followed by extra left side
 * bearings. Its contents are loaded lazily: the Metrics and LeftSideBearings getters call
 * EnsureLoaded, which leads to Read. Read takes its counts from
 * Font.HorizontalHeader.NumberOfHMetrics and Font.MaximumProfile.NumGlyphs. For a new table,
 * Serialize writes the in-memory lists back in the same order; otherwise it defers to the base.
 * Validate checks the loaded counts against those same header values.
 */
using System.Collections.Generic;
using System.IO;

internal class HorizontalMetricsTable : TableBase
{
	/// <summary>
	/// One advance-width and left-side-bearing pair, read and written as an unsigned then a signed
	/// 16-bit value.
	/// </summary>
	public struct LongHorMetric
	{
		public ushort AdvanceWidth;

		public short LeftSideBearing;

		public LongHorMetric(ushort advanceWidth, short leftSideBearing)
		{
			LeftSideBearing = leftSideBearing;
			AdvanceWidth = advanceWidth;
		}
	}

	/// <summary>
	/// Wraps a list of metric pairs so callers can index, replace and append entries.
	/// </summary>
	internal class MetricsList
	{
		private List<LongHorMetric> items;

		public int Count
		{
			get
			{
				return items.Count;
			}
		}

		public LongHorMetric this[int index]
		{
			get
			{
				return items[index];
			}
			set
			{
				items[index] = value;
			}
		}

		public void Add(LongHorMetric metric)
		{
			items.Add(metric);
		}

		public MetricsList(int capacity)
		{
			items = new List<LongHorMetric>(capacity);
		}

		public MetricsList()
		{
			items = new List<LongHorMetric>();
		}
	}

	public const string TableTag = "hmtx";

	public const string HmtxTableName = "hmtx";

	private MetricsList metrics;

	private short[] leftSideBearings;

	public HorizontalMetricsTable(TableDirectory2 directory)
		: base(directory)
	{
	}

	public HorizontalMetricsTable(ContentWriter2 writer, uint tag, uint offset, uint length)
		: base(writer, tag, offset, length)
	{
	}

	public MetricsList Metrics
	{
		get
		{
			EnsureLoaded();
			return metrics;
		}
	}

	public short[] LeftSideBearings
	{
		get
		{
			EnsureLoaded();
			return leftSideBearings;
		}
	}

	internal override void Write(ContentReader2 reader)
	{
		base.Write(reader);
	}

	protected override void Read(ContentReader2 reader)
	{
		base.Read(reader);
		// A new table has no stored data, so it starts empty instead of reading.
		if (IsNew)
		{
			metrics = new MetricsList();
			leftSideBearings = new short[0];
			return;
		}
		reader.Seek(Offset);
		// Each metric record is read as a ushort advance followed by a short bearing.
		int metricCount = Font.HorizontalHeader.NumberOfHMetrics;
		metrics = new MetricsList(metricCount);
		for (int i = 0; i < metricCount; i++)
		{
			metrics.Add(new LongHorMetric(reader.ReadUInt16(), reader.ReadInt16()));
		}
		// Glyphs past the last metric record carry only a bearing. For example, 10 glyphs with 4
		// metrics leave 6 bearings.
		int bearingCount = Font.MaximumProfile.NumGlyphs - Font.HorizontalHeader.NumberOfHMetrics;
		// A negative count, meaning fewer glyphs than metrics, yields an empty bearing array.
		if (bearingCount < 0)
		{
			leftSideBearings = new short[0];
			return;
		}
		leftSideBearings = new short[bearingCount];
		for (int i = 0; i < bearingCount; i++)
		{
			// If the stream ends early, the remaining bearings are left at zero.
			if (reader.IsEndOfStream)
			{
				return;
			}
			leftSideBearings[i] = reader.ReadFWord();
		}
	}

	internal override void Serialize(out byte[] data, out uint checksum, out uint length)
	{
		if (IsNew)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				// The pairs are written first, then the extra bearings, which mirrors the layout
				// Read expects.
				BinaryTableWriter writer = new BinaryTableWriter(memoryStream, true);
				for (int i = 0; i < metrics.Count; i++)
				{
					LongHorMetric metric = metrics[i];
					writer.WriteUInt16(metric.AdvanceWidth);
					writer.WriteInt16(metric.LeftSideBearing);
				}
				short[] bearings = leftSideBearings;
				for (int i = 0; i < bearings.Length; i++)
				{
					short bearing = bearings[i];
					writer.WriteInt16(bearing);
				}
				Serialize(writer, memoryStream, out data, out checksum, out length);
				return;
			}
		}
		// A table that was not created new is serialized by the base class.
		base.Serialize(out data, out checksum, out length);
	}

	/// <summary>
	/// Both checks always run. The result is false if either count differs from the header values.
	/// </summary>
	internal override bool Validate()
	{
		bool result = true;
		int metricCount = Font.HorizontalHeader.NumberOfHMetrics;
		if (metrics.Count != metricCount)
		{
			result = false;
		}
		int bearingCount = Font.MaximumProfile.NumGlyphs - Font.HorizontalHeader.NumberOfHMetrics;
		if (leftSideBearings.Length != bearingCount)
		{
			result = false;
		}
		return result;
	}
}
