// The big-endian reader over a BinaryReader that 062 TrueTypeFont2 reads font programs with (Seek/Skip on
// the base stream, big-endian integers, 16.16 fixed numbers, tags and name strings). Its name in the reader
// (BigEndianReader) belongs to another reader class of the build, one over a StreamSource.
using System;
using System.IO;
using System.Text;

internal class TtfBinaryReader
{
    private BinaryReader reader;

    public TtfBinaryReader(BinaryReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        this.reader = reader;
    }

    public BinaryReader Reader
    {
        get { return reader; }
        set { reader = value; }
    }

    public Stream BaseStream
    {
        get { return reader.BaseStream; }
    }

    public void Seek(long position)
    {
        reader.BaseStream.Position = position;
    }

    public void Skip(long count)
    {
        reader.BaseStream.Position += count;
    }

    public byte ReadByte()
    {
        return reader.ReadByte();
    }

    public byte[] ReadBytes(int count)
    {
        byte[] bytes = reader.ReadBytes(count);
        if (bytes.Length < count)
        {
            throw new EndOfStreamException();
        }
        return bytes;
    }

    public short ReadInt16()
    {
        byte[] bytes = ReadBytes(2);
        return (short)((bytes[0] << 8) | bytes[1]);
    }

    public ushort ReadUInt16()
    {
        byte[] bytes = ReadBytes(2);
        return (ushort)((bytes[0] << 8) | bytes[1]);
    }

    public int ReadInt32()
    {
        byte[] bytes = ReadBytes(4);
        return (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3];
    }

    public uint ReadUInt32()
    {
        return (uint)ReadInt32();
    }

    public long ReadInt64()
    {
        long high = ReadUInt32();
        long low = ReadUInt32();
        return (high << 32) | low;
    }

    /// <summary>A 16.16 fixed number (the table versions, font revision, italic angle).</summary>
    public float ReadF2Dot14()
    {
        short integer = ReadInt16();
        ushort fraction = ReadUInt16();
        return integer + fraction / 65536f;
    }

    /// <summary>An ASCII string of the given length (table tags).</summary>
    public string ReadString(int length)
    {
        return Encoding.ASCII.GetString(ReadBytes(length));
    }

    /// <summary>A name-table string: UTF-16 big-endian for the Unicode platforms, else single-byte.</summary>
    public string ReadTextString(int length, bool unicode)
    {
        byte[] bytes = ReadBytes(length);
        return unicode ? Encoding.BigEndianUnicode.GetString(bytes) : Encoding.GetEncoding(1252).GetString(bytes);
    }

    public int FillBuffer(byte[] buffer, int index, int count)
    {
        return reader.Read(buffer, index, count);
    }

    public void Close()
    {
        reader.Close();
    }
}
