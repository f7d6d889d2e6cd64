/*
 * Holds one entry read as two Int16 counts, then a run of raw bytes, then a code-page string, and
 * writes it back in that same order.
 */
using System;
using System.IO;

internal class BinaryStringEntry
{

    private readonly Byte[] rawBytes;
    private readonly String text;

    internal BinaryStringEntry(BinaryReader reader, int encoding)
    {
        Int16 byteCount = reader.ReadInt16();
        Int16 charCount = reader.ReadInt16();

        this.rawBytes = reader.ReadBytes(byteCount);
        this.text = StringCodec.ReadCodePageString(reader, charCount, encoding);
    }

    internal void WriteTo(BinaryWriter writer, Int32 encoding)
    {
        writer.Write((Int16)this.rawBytes.Length);
        // The character count written is the text length plus one, not the count the constructor
        // read.
        writer.Write((Int16)(this.text.Length + 1));
        writer.Write(this.rawBytes);
        StringCodec.WriteCodePageString(writer, this.text, encoding, false);
    }

    internal Byte[] GetRawBytes() => this.rawBytes;

    internal String GetText() => this.text;
}
