using System.Collections.Generic;
using System.IO;

/// <summary>
/// The class provides methods intended to load horizontal metrics
/// data into 'hmtx' table object
/// corresponded to the opened TTF font file.
/// </summary>
/// <remarks>
/// 'hmtx' - horizontal metrics.
/// </remarks>
internal class HorizontalMetricsTable : FontTable3
{
    #region HorizontalMetric structure
    /// <summary>
    /// One long metric record: a 16-bit unsigned advance followed by a signed left side bearing,
    /// both in design units.
    /// </summary>
    public struct HorizontalMetric
    {
        public ushort AdvanceWidth;
        public short LeftSideBearing;
        public HorizontalMetric(
            ushort advanceWidth, short leftSideBearing)
        {
            this.LeftSideBearing = leftSideBearing;
            this.AdvanceWidth = advanceWidth;
        }
    }
    /// <summary>
    /// The Collection of the elements or type 'HorizontalMetric'. The value
    /// of the 'Capacity' property can be defined by using the proper constructor.
    /// </summary>
    internal class HorizontalMetricList
    {
        private List<HorizontalMetric> _metrics;

        /// <summary>
        /// Initializes a new instance of the <see cref="HorizontalMetricList"/> class.
        /// </summary>
        /// <param name="capacity">The Capacity of the collection</param>
        public HorizontalMetricList(int capacity)
        {
            _metrics = new List<HorizontalMetric>(capacity);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HorizontalMetricList"/> class.
        /// </summary>
        public HorizontalMetricList()
        {
            _metrics = new List<HorizontalMetric>();
        }

        /// <summary>
        /// Gets the number of the elements in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return _metrics.Count;
            }
        }
        [System.Runtime.CompilerServices.IndexerName("Item")]
        public HorizontalMetric this[int index]
        {
            get
            {
                return _metrics[index];
            }
            set
            {
                _metrics[index] = value;
            }
        }

        /// <summary>
        /// Adds an element of type <see cref="HorizontalMetric"/> to the collection.
        /// </summary>
        /// <param name="value">Element of type <see cref="HorizontalMetric"/>.</param>
        public void Add(HorizontalMetric value)
        {
            _metrics.Add(value);
        }
    }
    #endregion
    #region Fields
    /// <summary>
    /// The tag which corresponds to the 'hmtx' table.
    /// </summary>
    public const string TableTag = "hmtx";
    /// <summary>
    /// The tag which corresponds to the 'hmtx' table.
    /// </summary>
    public const string TagName = "hmtx";
    /// <summary>
    /// The collection of the metrics data according to the opened TrueType file.
    /// </summary>
    private HorizontalMetricList metrics;
    /// <summary>
    /// Holds bearings for glyphs at or beyond the long metric count. Those glyphs share the last
    /// long metric's advance.
    /// </summary>
    private short[] leftSideBearingWhenNumberLessThanMetric;
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="HorizontalMetricsTable"/> class.
    /// </summary>
    /// <param name="font"></param>
    public HorizontalMetricsTable(TTFFont font) : base(font)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HorizontalMetricsTable"/> class.
    /// </summary>
    /// <param name="link"></param>
    /// <param name="offset"></param>
    /// <param name="length"></param>
    /// <param name="checkSum"></param>
    public HorizontalMetricsTable(ChainLink link,
        uint offset,
        uint length,
        uint checkSum) : base(link, offset, length, checkSum)
    {
    }
    #endregion
    /// <summary>
    /// Gets an information about metrics.
    /// </summary>
    public HorizontalMetricList Metrics
    {
        get
        {
            // Metrics and bearings are parsed lazily on first access.
            this.EnsureLoaded();
            return this.metrics;
        }
    }

    public short[] LeftSideBearings
    {
        get
        {
            this.EnsureLoaded();
            return leftSideBearingWhenNumberLessThanMetric;
        }
    }
    #region Overrides
    internal override void Read2(BigEndianReader reader)
    {
        base.Read2(reader);
    }

    /// <summary>
    /// Parses the 'hmtx' table content.
    /// </summary>
    /// <param name="reader"></param>
    protected override void ParseContent(BigEndianReader reader)
    {
        base.ParseContent(reader);

        // A table marked complete is treated as built in memory, not read from the file, so it
        // starts empty.
        if (this.IsComplete())
        {
            this.metrics = new HorizontalMetricList();
            this.leftSideBearingWhenNumberLessThanMetric = new short[0];
            return;
        }

        // Moves to the table's position before reading records.
        reader.Seek(this.Offset());

        // The long metric count comes from the 'hhea' table, so that table must be loaded before
        // this one.
        int count = this.Program().GetTextOutHeader().NumberOfHMetrics;
        this.metrics = new HorizontalMetricList(count);
        for (int i = 0; i < count; i++)
        {
            this.metrics.Add(
                new HorizontalMetric(
                reader.ReadUInt16(),
                reader.ReadInt16()));
        }

        int additional = this.Program().GetMaxProfile().NumberOfGlyphs - this.Program().GetTextOutHeader().NumberOfHMetrics;
        // If hhea claims more metrics than maxp has glyphs, there are no trailing bearings and the
        // array is left empty. IsSupported and GetTableData rely on it being set.
        if (additional < 0)
            additional = 0;
        this.leftSideBearingWhenNumberLessThanMetric = new short[additional];
        for (int i = 0; i < additional; i++)
            this.leftSideBearingWhenNumberLessThanMetric[i] = reader.ReadShort();
    }

    internal override void GetTableData(out byte[] bytes, out uint length, out uint checkSum)
    {
        // Tables not marked complete are copied through unchanged by the base class.
        if (!this.IsComplete())
        {
            base.GetTableData(out bytes, out length, out checkSum);
            return;
        }

        using (MemoryStream stream = new MemoryStream())
        using (BigEndianWriter2 writer = new BigEndianWriter2(stream, true))
        {
            // Output order must match the format, so long metrics come first and bare bearings
            // follow, as in ParseContent.
            for (int i = 0; i < this.metrics.Count; i++)
            {
                HorizontalMetric metric = this.metrics[i];
                writer.WriteUInt16(metric.AdvanceWidth);
                writer.WriteInt16(metric.LeftSideBearing);
            }

            foreach (short leftSideBearing in this.leftSideBearingWhenNumberLessThanMetric)
                writer.WriteInt16Value(leftSideBearing);

            this.WriteTable(writer, stream, out bytes, out length, out checkSum);
        }
    }

    internal override bool IsSupported()
    {
        bool supported = true;
        int count = this.Program().GetTextOutHeader().NumberOfHMetrics;
        // Counts that disagree with hhea or maxp would give a table other readers misparse, so
        // writing is refused.
        if (this.metrics.Count != count)
            supported = false;

        int additional = this.Program().GetMaxProfile().NumberOfGlyphs - this.Program().GetTextOutHeader().NumberOfHMetrics;
        if (this.leftSideBearingWhenNumberLessThanMetric.Length != additional)
            supported = false;

        return supported;
    }

    #endregion
}
