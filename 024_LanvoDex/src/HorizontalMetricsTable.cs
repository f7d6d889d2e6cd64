using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Holds one advance width and left side bearing pair per record, followed by bearing-only entries
/// for the glyphs after the last record.
/// </summary>
internal class HorizontalMetricsTable : FontTable2
{
    /// <summary>
    /// The tag identifying the hmtx font table. This is public constant.
    /// </summary>
    public const string HmtxTag = "hmtx";

    /// <summary>
    /// The tag identifying the hmtx font table. This is public constant.
    /// </summary>
    public const string HmtxTableTag = "hmtx";
    /// <summary>
    ///  glyph metrics.
    /// </summary>
    private HorizontalMetricList horizontalMetrics;

	/// <summary>
	/// LSBs
	/// </summary>
    private short[] leftSideBearings;

    /// <summary>
    /// Initializes a new instance of the <see cref="HorizontalMetricsTable"/> class.
    /// </summary>
    /// <param name="parser">The TTF parser.</param>
    public HorizontalMetricsTable(FontFile parser)
        : base(parser)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HorizontalMetricsTable"/> class.
    /// </summary>
    public HorizontalMetricsTable(TableRecord bl, uint offset, uint length, uint checkSum)
        : base(bl, offset, length, checkSum)
    {

    }

    /// <summary>
    /// Gets the horizontal width of the glyphs.
    /// </summary>
    public HorizontalMetricList HorizontalMetrics
    {
        get
        {
            this.ᜦ();
            return this.horizontalMetrics;
        }
    }


    /// <summary>
    /// Gets the LSBs of the glyphs.
    /// </summary>
    public short[] LeftSideBearings
    {
        get
        {
            ᜦ();
            return this.leftSideBearings;
        }
    }

    /// <summary>
    /// Loads the table.
    /// </summary>
    internal override void LoadTable(FontDataReader reader)
    {
        base.LoadTable(reader);
    }

    /// <summary>
    /// Reads the table from the original file.
    /// </summary>
    protected override void ReadData(FontDataReader reader)
    {
        base.ReadData(reader);
        // When ᜣ() is true nothing is read from the stream. Empty collections are stored so the
        // accessors never return null on this path.
        if (ᜣ()) {
            this.horizontalMetrics = new HorizontalMetricList();
            this.leftSideBearings = new short[0];
            return;
        }
        // The reader must be positioned at the table start before the records are read.
        reader.ᜀ(this.ᜧ());
        // The record count comes from another table, not from this table's length. Each record
        // reads the advance width first and then the bearing, which is the order the constructor
        // expects.
        int metricCount = ᜨ().ᜅ().ᜃ();
        this.horizontalMetrics = new HorizontalMetricList(metricCount);
        int index = 0;
        while (index < metricCount)
        {
            this.horizontalMetrics.Add(new HorizontalMetricRecord(reader.ᜄ(), reader.ᜎ()));
            index++;
        }
        // The glyphs after the last full record carry only a bearing. For example, 300 glyphs with
        // 250 records leave 50 bearings. A negative count leaves leftSideBearings empty.
        int bearingCount = ᜨ().ᜇ().ᜁ() - ᜨ().ᜅ().ᜃ();
        if (bearingCount < 0)
        {
            this.leftSideBearings = new short[0];
            return;
        }
        this.leftSideBearings = new short[bearingCount];
        for (int i = 0; i < bearingCount; i++)
        {
            // Reading stops early when the reader reports the condition checked here. Entries not
            // read keep their default of 0.
            if (!reader.ᜉ())
            {
                this.leftSideBearings[i] = reader.ᜏ();
                continue;
            }
            break;
        }
        return;
    }

    /// <summary>
    /// Writes a table to a binary blob.
    /// </summary>
    internal override void Compile(out byte[] data, out uint dataLength, out uint checkSum)
    {
        // This method serializes the table itself only when ᜣ() is true. Otherwise the base
        // implementation produces the bytes.
        if (!this.ᜣ())
        {
            base.Compile(out data, out dataLength, out checkSum);
            return;
        }
        using (MemoryStream stream = new MemoryStream())
        {
            DataWriter writer = new DataWriter(stream, true);
            for (int i = 0; i < this.horizontalMetrics.Count; i++)
            {
                HorizontalMetricRecord metric = this.horizontalMetrics[i];
                // Records are written advance width first and then bearing, followed by all
                // bearing-only entries. This is the same layout ReadData consumes.
                writer.ᜁ(metric.AdvanceWidth);
                writer.ᜀ(metric.LeftSideBearing);
            }
            foreach (short bearing in leftSideBearings)
            {
                writer.ᜁ(bearing);
            }
            this.ᜀ(writer, stream, out data, out dataLength, out checkSum);
        }
        return;
    }

    /// <summary>
    /// Checks the table to see whether it's valid.
    /// </summary>
    internal override bool HasChanged()
    {
        // Returns true only when both the record count and the bearing count match the counts
        // derived from the other tables.
        bool result = true;
        int metricCount = ᜨ().ᜅ().ᜃ();
        if (this.horizontalMetrics.Count != metricCount)
        {
            result = false;
        }
        int bearingCount = ᜨ().ᜇ().ᜁ() - ᜨ().ᜅ().ᜃ();
        if (this.leftSideBearings.Length != bearingCount)
        {
            result = false;
        }
        return result;
    }
    /// <summary>
    /// Structure for horizontal metrics.
    /// </summary>
    public struct HorizontalMetricRecord
    {
        /// <summary>
        /// AW. This is public field.
        /// </summary>
        public ushort AdvanceWidth;

        /// <summary>
        /// LSB. This is public field.
        /// </summary>
        public short LeftSideBearing;

        /// <summary>
        /// Initializes a new instance of the <see cref="HorizontalMetricRecord"/> struct.
        /// </summary>
        /// <param name="advanceWidth">The width.</param>
        /// <param name="leftSidebearing">The LSB.</param>
        public HorizontalMetricRecord(ushort advanceWidth, short leftSidebearing)
        {
            this.LeftSideBearing = leftSidebearing;
            this.AdvanceWidth = advanceWidth;
        }
    }
    /// <summary>
    /// The horizontal glyph metrics.
    /// </summary>
    internal class HorizontalMetricList
    {
        /// <summary>
        /// The list object.
        /// </summary>
        private List<HorizontalMetricsTable.HorizontalMetricRecord> items;

        /// <summary>
        /// Initializes a new instance of the <see cref="HorizontalMetricList"/> class.
        /// </summary>
        /// <param name="capacityToSet">Capacity to set.</param>
        public HorizontalMetricList(int capacityToSet)
        {
            this.items = new List<HorizontalMetricsTable.HorizontalMetricRecord>(capacityToSet);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HorizontalMetricList"/> class.
        /// </summary>
        public HorizontalMetricList()
        {
            this.items = new List<HorizontalMetricsTable.HorizontalMetricRecord>();
        }

        /// <summary>
        /// Gets the count of the objects.
        /// </summary>
        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="HorizontalMetricRecord"/> item with the specified index.
        /// </summary>
        /// <param name="index">Index.</param>
        public HorizontalMetricsTable.HorizontalMetricRecord this[int index]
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

        /// <summary>
        /// Adds the specified value.
        /// </summary>
        /// <param name="horizontalMetric">Value.</param>
        public void Add(HorizontalMetricsTable.HorizontalMetricRecord horizontalMetric)
        {
            this.items.Add(horizontalMetric);
        }
    }
}
