/*
 * Exposes a table's bytes as a separate data stream instead of decoding them. Reading Font
 * triggers the base class's one-time load, and ParseContent then builds that stream.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Linq;

internal class CffTable : FontTable3
{
    public const string TableTag = "cff";
    public const string FormatTag = "cff";
    private StreamSource fontData;
    public CffTable(ChainLink source, uint checksum, uint offset, uint length) : base(source, checksum, offset, length)
    {
    }
    /// <summary>
    /// Get CFF table data.
    /// </summary>
    public StreamSource Font
    {
        get
        {
            EnsureLoaded();
            return fontData;
        }
    }
    internal override void Read2(BigEndianReader reader)
    {
        base.Read2(reader);
    }
    /// <summary>
    /// Read CFF table data from stream.
    /// </summary>
    protected override void ParseContent(BigEndianReader reader)
    {
        base.ParseContent(reader);
        reader.Seek((long)Length);
        // Takes a clone of the source node's data and moves it to the table start, the same Length
        // value the reader was moved to.
        fontData = (StreamSource)Source.Node.Data.Clone();
        fontData.Seek((long)Length);
    }
}
