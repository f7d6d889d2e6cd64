/*
 * Creates binary parts, each of which stores an integer and writes it to a stream as a single
 * byte.
 */
using System.IO;

internal class ByteValueFactory : PartFactory
{
    internal ByteValueFactory() : base(1)
    {
    }

    protected override object CreatePart(int value)
    {
        return new ByteValuePart(value);
    }

    private class ByteValuePart : IBinarySerializable
    {
        private int m_value;

        internal ByteValuePart(int value)
        {
            m_value = value;
        }

        void IBinarySerializable.Write(BinaryWriter writer)
        {
            // The cast keeps only the low eight bits, so 300 is written as 44.
            writer.Write((byte)m_value);
        }
    }
}
