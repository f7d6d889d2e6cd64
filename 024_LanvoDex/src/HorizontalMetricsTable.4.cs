/*
 * Reads and writes a font's "hmtx" table as a list of advance-width and side-bearing pairs
 * followed by an array of single short values. ReadMetrics takes the pair count from
 * ixy().asyp().ahdh() and the array length from ixy().asyl().amvd() minus that count. ToBinary
 * writes the pairs and then the array back in the same order. CanUseShortFormat reports whether
 * both lengths still match those counts.
 */
using System.Collections.Generic;
using System.IO;

internal class HorizontalMetricsTable : FontTable
{
    public const string TableTag = "hmtx";
    public const string TableName = "hmtx";

    private MetricList metrics;
    private short[] advanceWidths;

    public HorizontalMetricsTable(TableRecord2 record) : base(record)
    {
    }

    public HorizontalMetricsTable(GlyphIdentifier identifier, uint checksum, uint offset, uint length)
        : base(identifier, checksum, offset, length)
    {
    }

    public MetricList Metrics
    {
        get
        {
            iye();
            return metrics;
        }
    }

    public short[] AdvanceWidths
    {
        get
        {
            iye();
            return advanceWidths;
        }
    }

    internal override void ReadData(GlyphDataReader reader)
    {
        base.ReadData(reader);
    }

    /// <summary>
    /// Example: with ahdh() = 3 and amvd() = 5, three pairs are read, then two shorts.
    /// </summary>
    protected override void ReadMetrics(GlyphDataReader reader)
    {
        base.ReadMetrics(reader);

        // When iya() is true, nothing is read and both collections start empty.
        if (iya())
        {
            metrics = new MetricList();
            advanceWidths = new short[0];
            return;
        }

        reader.iyo((long)iyc());
        int metricCount = ixy().asyp().ahdh();
        metrics = new MetricList(metricCount);
        for (int i = 0; i < metricCount; i++)
        {
            // Argument order fixes the read order: the iza() value is read first and becomes the
            // advance width, then iyw() gives the side bearing.
            metrics.Add(new HorizontalMetric(reader.iza(), reader.iyw()));
        }

        int remainingCount = ixy().asyl().amvd() - ixy().asyp().ahdh();
        // If the pair count exceeds amvd(), the trailing array is left empty.
        if (remainingCount < 0)
        {
            advanceWidths = new short[0];
            return;
        }

        advanceWidths = new short[remainingCount];
        for (int i = 0; i < remainingCount; i++)
        {
            // If iyn() reports the end of data, reading stops early; the remaining entries stay
            // zero, but the array keeps its full length.
            if (reader.iyn())
            {
                return;
            }
            advanceWidths[i] = reader.iyu();
        }
    }

    internal override void ToBinary(out byte[] data, out uint checksum, out uint length)
    {
        // The table is rebuilt from the fields only when iya() is true; otherwise the base class
        // produces the bytes.
        if (!iya())
        {
            base.ToBinary(out data, out checksum, out length);
            return;
        }

        using (MemoryStream stream = new MemoryStream())
        {
            BigEndianWriter writer = new BigEndianWriter(stream, true);
            for (int i = 0; i < metrics.Count; i++)
            {
                HorizontalMetric metric = metrics[i];
                writer.lrw(metric.AdvanceWidth);
                writer.lrw(metric.LeftSideBearing);
            }

            // Trailing values follow all pairs, matching the layout ReadMetrics expects.
            foreach (short value in advanceWidths)
            {
                writer.lru(value);
            }

            iyb(writer, stream, out data, out checksum, out length);
        }
    }

    /// <summary>
    /// Example: with ahdh() = 4 and amvd() = 3, the expected array length is -1; the read array is
    /// empty (length 0), so the result is false.
    /// </summary>
    internal override bool CanUseShortFormat()
    {
        bool result = true;
        int metricCount = ixy().asyp().ahdh();
        if (metrics.Count != metricCount)
        {
            result = false;
        }

        int remainingCount = ixy().asyl().amvd() - ixy().asyp().ahdh();
        if (advanceWidths.Length != remainingCount)
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// One record of the pair list: an unsigned advance width and a signed side bearing.
    /// </summary>
    public struct HorizontalMetric
    {
        public ushort AdvanceWidth;
        public short LeftSideBearing;

        public HorizontalMetric(ushort advanceWidth, short leftSideBearing)
        {
            LeftSideBearing = leftSideBearing;
            AdvanceWidth = advanceWidth;
        }
    }

    /// <summary>
    /// Wrapper over a List of metrics that exposes only count, indexing and appending.
    /// </summary>
    internal class MetricList
    {
        private List<HorizontalMetric> items;

        public MetricList(int capacity)
        {
            items = new List<HorizontalMetric>(capacity);
        }

        public MetricList()
        {
            items = new List<HorizontalMetric>();
        }

        public int Count
        {
            get { return items.Count; }
        }

        public HorizontalMetric this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public void Add(HorizontalMetric metric)
        {
            items.Add(metric);
        }
    }
}
