/*
 * Wraps one int that writes itself through a BinaryWriter as four bytes, matching ValueSize.
 */
using System.IO;

internal class Int32Record : IBinaryWritable
{
    internal const int ValueSize = 4;
    internal int Value;

    internal Int32Record(int value)
    {
        this.Value = value;
    }

    void IBinaryWritable.Write(BinaryWriter writer)
    {
        writer.Write(this.Value);
    }
}
