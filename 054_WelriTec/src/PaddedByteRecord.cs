/*
 * Reads and writes a 13-byte record made of one kind byte followed by 12 bytes that are skipped by
 * seeking.
 */
using System.IO;
using WelriTec.Documents.Converters.BinaryDoc;

internal class PaddedByteRecord : IBinarySerializable
{
    internal const int HeaderSize = 13;
    internal const int PaddingSize = 12;
    internal int Kind = 0;

    internal PaddedByteRecord(BinaryReader reader)
    {
        this.Kind = reader.ReadByte();
        reader.BaseStream.Seek(PaddingSize, SeekOrigin.Current);
    }

    internal PaddedByteRecord(int kind)
    {
        this.Kind = kind;
    }

    void IBinarySerializable.WriteTo(BinaryWriter writer)
    {
        writer.Write((byte)this.Kind);
        // The padding is skipped by seeking, so no bytes are written for it.
        writer.BaseStream.Seek(PaddingSize, SeekOrigin.Current);
    }
}
