/*
 * Supplies the raw bytes of a font table: when SourceOnly is set, the bytes are rebuilt in memory
 * from tableData through a big-endian writer and WriteTable; otherwise the base FontTable read is
 * used.
 */
using System.IO;

internal class CvtTableLoader : FontTable
{
    //Methods
    public CvtTableLoader(ActionCollection2 collection)
        : base(collection)
    {
    }
    public CvtTableLoader(LinkedNode node, uint checksum, uint offset, uint length) : base(node, checksum, offset, length)
    {
    }
    internal override void ReadRawTable(out byte[] data, out uint checksum, out uint length)
    {
        if (this.SourceOnly)
        {
            using (var stream = new MemoryStream())
            {
                var writer = new BigEndianWriter3(stream, true);
                // With a null tableData nothing is written before WriteTable runs, rather than an
                // exception being raised.
                if (this.tableData != null)
                {
                    writer.WriteBytes(this.tableData);
                }
                this.WriteTable(writer, stream, out data, out checksum, out length);
                return;
            }
        }
        base.ReadRawTable(out data, out checksum, out length);
    }
    //Fields
    public const string CvtTag = "cvt";
    public const string CvtTagAlias = "cvt";
    internal byte[] tableData;
}
