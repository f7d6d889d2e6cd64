using System.Drawing.Text;
using System.Windows.Forms;
using System.Drawing.Printing;

/// <summary>
/// A table in a true type font.
/// </summary>
internal class KernTable : FontTable3
{
    /// <summary>
    /// kerning.
    /// </summary>
    public const string KernTag = "kern";

    /// <summary>
    /// kerning.
    /// </summary>
    public const string KernTableTag = "kern";

    private TrueTypeFontAdapter subtable;

    /// <summary>
    /// Constructor.
    /// </summary>
    public KernTable(ChainLink link, uint checksum, uint offset, uint length) : base(link, checksum, offset, length)
    {
    }

    /// <summary>
    /// This will get the kerning table.
    /// </summary>
    /// <value> The kerning subtable.</value>
    public TrueTypeFontAdapter Subtable
    {
        get
        {
            EnsureLoaded();
            return subtable;
        }
    }

    /// <summary>
    /// This will parse the data from the stream into a new table format.
    /// </summary>
    /// <param name="data">The stream of data to parse.</param>
    internal override void Read2(BigEndianReader data)
    {
        
            base.Read2(data);
        
    }

    /// <summary>
    /// Reads the kerning pairs of the subtables in format 0.
    /// </summary>
    /// <param name="data">The data to read.</param>
    protected override void ParseContent(BigEndianReader data)
    {
        ushort length;
        ushort S;
        ushort nTables;
        int i;
        ushort coverage;
        int format;

        base.ParseContent(data);

        subtable = new TrueTypeFontAdapter(Source.Info);
        data.Seek(Length);
        data.ReadUInt16();                       // version
        nTables = data.ReadUInt16();
        for (i = 0; i < nTables; i++)
        {
            data.ReadUInt16();                   // subtable version
            data.ReadUInt16();                   // subtable length
            coverage = data.ReadUInt16();
            format = (coverage & 0xFF00) >> 8;
            if (format != 0)
            {
                continue;
            }

            length = data.ReadUInt16();          // number of pairs
            data.ReadUInt16();
            data.ReadUInt16();
            data.ReadUInt16();
            for (S = 0; S < length; S++)
            {
                ushort left = data.ReadUInt16();
                ushort right = data.ReadUInt16();
                short value = data.ReadShort();
                subtable.StoreCurve(new IntBox(left), new IntBox(right), value);
            }
        }
    }
}
