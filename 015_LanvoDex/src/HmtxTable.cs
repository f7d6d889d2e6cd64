/*
 * Holds a font's horizontal metrics: a list of advance width and left side bearing pairs, followed
 * by an array of extra left side bearings. Metrics and LeftSideBearingArray call base.Load()
 * before returning, so the data is parsed on first access through WriteEntries. The counts come
 * from other tables of the same font: GetNumberOfHMetrics on the Dash() table and the glyph count
 * on the LineWidth() table. Serialize builds new bytes only for a new table and otherwise hands
 * back the stored raw data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

internal class HmtxTable : FontTable2
{
    public const string TableTag = "hmtx";
    public const string Tag = "hmtx";
    private HorizontalMetricList metrics;
    private short[] leftSideBearings;

    public HmtxTable(GraphicsState2 font) : base(font)
    {
    }

    public HmtxTable(DocumentStream stream, uint checkSum, uint offset, uint length) : base(stream, checkSum, offset, length)
    {
    }

    [SpecialName]
    public HorizontalMetricList Metrics()
    {
        base.Load();
        return this.metrics;
    }

    [SpecialName]
    public short[] LeftSideBearingArray()
    {
        base.Load();
        return this.leftSideBearings;
    }

    internal override void WriteTable(ByteReader reader)
    {
        base.WriteRaw(reader);
    }

    protected override void WriteEntries(ByteReader reader)
    {
        base.ReadHeader(reader);
        // A new table has no bytes to read, so it starts with empty lists.
        if (base.IsNew())
        {
            this.metrics = new HorizontalMetricList();
            this.leftSideBearings = new short[0];
            return;
        }
        reader.Seek(base.GetOffset());
        int metricCount = base.GetFont().Dash().GetNumberOfHMetrics();
        this.metrics = new HorizontalMetricList(metricCount);
        for (int i = 0; i < metricCount; i++)
        {
            // Each pair is read as an unsigned advance width followed by a signed bearing.
            this.metrics.Add(new HorizontalMetric(reader.ReadUInt16(), reader.ReadInt16()));
        }
        // Glyphs past the h-metric entries carry only a bearing, so 10 glyphs with 4 h-metrics
        // leave 6 bearings to read.
        int bearingCount = base.GetFont().LineWidth().GetNumGlyphs() - base.GetFont().Dash().GetNumberOfHMetrics();
        if (bearingCount < 0)
        {
            // A negative count leaves leftSideBearings empty.
            this.leftSideBearings = new short[0];
            return;
        }
        this.leftSideBearings = new short[bearingCount];
        for (int i = 0; i < bearingCount; i++)
        {
            // A short stream stops reading early and leaves the unread bearings at 0.
            if (reader.IsEndOfStream())
            {
                return;
            }
            this.leftSideBearings[i] = reader.ReadFWord();
        }
    }

    internal override void Serialize(out byte[] data, out uint checkSum, out uint length)
    {
        // Only a new table is built from the in-memory lists. A loaded table returns its raw
        // bytes, so changes to its parsed lists do not reach the output.
        if (base.IsNew())
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryStreamWriter writer = new BinaryStreamWriter(stream, true))
                {
                    for (int i = 0; i < this.metrics.Count(); i++)
                    {
                        HorizontalMetric metric = this.metrics[i];
                        writer.WriteUInt16(metric.advanceWidth);
                        writer.Write(metric.leftSideBearing);
                    }
                    foreach (short bearing in this.leftSideBearings)
                    {
                        writer.WriteInt16(bearing);
                    }
                    base.Finish(writer, stream, out data, out checkSum, out length);
                }
            }
        }
        else
        {
            base.GetRawData(out data, out checkSum, out length);
        }
    }

    internal override bool IsConsistent()
    {
        int metricCount = this.GetFont().Dash().GetNumberOfHMetrics();
        bool consistent = this.metrics.Count() == metricCount;
        // Both counts must match the font's current values. A negative bearing count never
        // matches, because the array length is at least 0.
        int bearingCount = this.GetFont().LineWidth().GetNumGlyphs() - this.GetFont().Dash().GetNumberOfHMetrics();
        if (this.leftSideBearings.Length != bearingCount)
        {
            return false;
        }
        return consistent;
    }

    public struct HorizontalMetric
    {
        public ushort advanceWidth;
        public short leftSideBearing;
        public HorizontalMetric(ushort advanceWidth, short leftSideBearing)
        {
            this.leftSideBearing = leftSideBearing;
            this.advanceWidth = advanceWidth;
        }
    }

    /// <summary>
    /// A thin wrapper over a List; the indexer throws for any index outside 0 to Count() - 1.
    /// </summary>
    internal class HorizontalMetricList
    {
        private List<HorizontalMetric> items;
        public HorizontalMetricList(int capacity)
        {
            this.items = new List<HorizontalMetric>(capacity);
        }

        public HorizontalMetricList()
        {
            this.items = new List<HorizontalMetric>();
        }

        [SpecialName]
        public int Count()
        {
            return this.items.Count;
        }

        public HorizontalMetric this[int index]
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

        public void Add(HorizontalMetric metric)
        {
            this.items.Add(metric);
        }
    }
}
