/*
 * Supplies one-byte values to a block buffer: the factory creates a ByteValue for each index it is
 * asked for, and that value writes itself as a single byte.
 */
using System.IO;

internal partial class ByteValueFactory : BlockBuffer
{
    internal ByteValueFactory()
        : base(1)
    { }
    protected override object CreateValue(int index)
    {
        // Each index becomes its own value object; the index is the value that gets written.
        return new ByteValue(index);
    }
    private partial class ByteValue : IBinaryRecord
    {
        internal ByteValue(int index)
        {
            value = index;
        }
        void IBinaryRecord.Write(BinaryWriter writer)
        {
            // The cast keeps only the low eight bits, so an index of 300 is written as 44.
            writer.Write((byte)value);
        }
    }
}
