/*
 * A font table for the prep tag. Its raw bytes either come from the base table or, for source-only
 * tables, are rebuilt from the Instructions array.
 */
using System.IO;

internal class PrepProgram : FontTable
{
    public const string PrepTag = "prep";
    public const string PrepAlias = "prep";
    internal byte[] Instructions;

    public PrepProgram(ActionCollection2 actions) : base(actions)
    {
    }

    public PrepProgram(LinkedNode node, uint checksum, uint offset, uint length) : base(node, checksum, offset, length)
    {
    }

    internal override void ReadRawTable(out byte[] data, out uint checksum, out uint length)
    {
        // When rebuilding, a null Instructions array means nothing is written before WriteTable
        // runs; WriteTable then gives the data, checksum and length taken from the stream.
        if (SourceOnly)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BigEndianWriter3 writer = new BigEndianWriter3(stream, true);
                if (Instructions != null)
                {
                    writer.WriteBytes(Instructions);
                }
                WriteTable(writer, stream, out data, out checksum, out length);
            }
        }
        else
        {
            base.ReadRawTable(out data, out checksum, out length);
        }
    }
}
