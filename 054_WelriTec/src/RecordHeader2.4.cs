/*
 * Parses a record header from a binary stream: a leading size, six 32-bit fields, two skipped
 * 32-bit values, then Unicode text filling the rest.
 */
using System.IO;

internal class RecordHeader2
{
    internal ElementKind Kind;
    internal int Size;
    internal PageFormat Format;
    internal BorderStyle2 Border;
    internal int Left;
    internal int Extent;
    internal string Text;
    internal RecordHeader2(BinaryReader reader)
    {
        int headerSize = reader.ReadInt32();
        Kind = (ElementKind)reader.ReadInt32();
        Size = reader.ReadInt32();
        Format = (PageFormat)reader.ReadInt32();
        Border = (BorderStyle2)reader.ReadInt32();
        Left = reader.ReadInt32();
        Extent = reader.ReadInt32();
        reader.ReadInt32();
        reader.ReadInt32();
        // Subtracts the 32 bytes of the eight Int32 values read after headerSize, so a headerSize
        // of 40 passes 8.
        Text = StringCodec2.ReadUnicodeChars(reader, headerSize - 32);
    }
}
