/*
 * Reads and rebuilds the hmtx table: a list of advance-width and left-side-bearing pairs followed
 * by extra left side bearings. ReadMetrics reads as many pairs as iej().asfn().agkb() gives, then
 * as many bearings as iej().asfj().amcj() minus that count. The Metrics and LeftSideBearings
 * getters both call iep() before returning their fields. Build writes the in-memory lists only
 * when iel() is true, and otherwise hands off to the base class.
 */
using System.Collections.Generic;
using System.IO;

internal class HorizontalMetricsTable : TableBase
{
	public const string TableTag = "hmtx";

	public const string TableTagAlias = "hmtx";

	private HorizontalMetricsTable.HMetricList metrics;

	private short[] leftSideBearings;

	public HorizontalMetricsTable(TableRecord record)
		: base(record)
	{
	}

	public HorizontalMetricsTable(FontSource source, uint tag, uint offset, uint length)
		: base(source, tag, offset, length)
	{
	}

	public HorizontalMetricsTable.HMetricList Metrics
	{
		get
		{
			iep();
			return this.metrics;
		}
	}

	public short[] LeftSideBearings
	{
		get
		{
			iep();
			return this.leftSideBearings;
		}
	}

	internal override void Read(ByteSource reader)
	{
		base.iem(reader);
	}

	protected override void ReadMetrics(ByteSource reader)
	{
		base.__n8b940be7fb78aaa6b6567dd7(reader);
		// When iel() is true, both collections are set to empty and nothing is read from the
		// stream.
		if (iel())
		{
			this.metrics = new HorizontalMetricsTable.HMetricList();
			this.leftSideBearings = new short[0];
			return;
		}
		reader.iez((long)ien());
		int metricCount = iej().asfn().agkb();
		this.metrics = new HorizontalMetricsTable.HMetricList(metricCount);
		for (int i = 0; i < metricCount; i++)
		{
			// Each pair is read as an unsigned advance width followed by a signed bearing,
			// matching the HMetric constructor's argument order.
			this.metrics.Add(new HorizontalMetricsTable.HMetric(reader.ifl(), reader.ifi()));
		}
		// Bearings beyond the pairs come from the difference of the two counts. For example, 3
		// pairs against a total of 10 gives 7 bearings.
		int bearingCount = iej().asfj().amcj() - iej().asfn().agkb();
		if (bearingCount < 0)
		{
			// A negative count leaves no bearings to read, so the bearing array is empty.
			this.leftSideBearings = new short[0];
			return;
		}
		this.leftSideBearings = new short[bearingCount];
		for (int j = 0; j < bearingCount; j++)
		{
			// If reader.iey() returns true, the loop stops early, and every entry not yet read
			// keeps its default of zero.
			if (reader.iey())
			{
				return;
			}
			this.leftSideBearings[j] = reader.ifg();
		}
	}

	internal override void Build(out byte[] data, out uint checksum, out uint length)
	{
		if (iel())
		{
			using (MemoryStream stream = new MemoryStream())
			{
				TableWriter2 writer = new TableWriter2(stream, true);
				// Each pair is written as advance width then bearing, the same order ReadMetrics
				// reads them in, followed by the extra bearings.
				for (int i = 0; i < this.metrics.Count; i++)
				{
					HorizontalMetricsTable.HMetric metric = this.metrics[i];
					writer.kzh(metric.AdvanceWidth);
					writer.kzj(metric.LeftSideBearing);
				}
				short[] bearings = this.leftSideBearings;
				for (int j = 0; j < bearings.Length; j++)
				{
					short bearing = bearings[j];
					writer.kzh(bearing);
				}
				iem(writer, stream, out data, out checksum, out length);
			}
			return;
		}
		base.iem(out data, out checksum, out length);
	}

	/// <summary>
	/// Returns false when the pair count or the bearing array length differs from the counts
	/// derived as in ReadMetrics. For example, if the difference is negative, the empty bearing
	/// array has length 0, which does not match, so the result is false.
	/// </summary>
	internal override bool HasValidLength()
	{
		bool valid = true;
		int metricCount = iej().asfn().agkb();
		if (this.metrics.Count != metricCount)
		{
			valid = false;
		}
		int bearingCount = iej().asfj().amcj() - iej().asfn().agkb();
		if (this.leftSideBearings.Length != bearingCount)
		{
			valid = false;
		}
		return valid;
	}

	/// <summary>
	/// Pairs one advance width with one left side bearing, both as public mutable fields.
	/// </summary>
	public struct HMetric
	{
		public HMetric(ushort advanceWidth, short leftSideBearing)
		{
			this.LeftSideBearing = leftSideBearing;
			this.AdvanceWidth = advanceWidth;
		}

		public ushort AdvanceWidth;

		public short LeftSideBearing;
	}

	/// <summary>
	/// Wraps a List of HMetric; the indexer and Add pass straight through to that list, so an
	/// out-of-range index throws as List does.
	/// </summary>
	internal class HMetricList
	{
		public HMetricList(int count)
		{
			this.items = new List<HorizontalMetricsTable.HMetric>(count);
		}

		public HMetricList()
		{
			this.items = new List<HorizontalMetricsTable.HMetric>();
		}

		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		public HorizontalMetricsTable.HMetric this[int index]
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

		public void Add(HorizontalMetricsTable.HMetric metric)
		{
			this.items.Add(metric);
		}

		private List<HorizontalMetricsTable.HMetric> items;
	}
}
