/*
 * Reads and writes a blip store entry record made of a fixed 36-byte field block and an optional
 * embedded Payload record. The payload is either stored inline after the fields, which sets
 * m_compressed, or stored at m_delayOffset and handled separately through ReadBody and WriteBody.
 * For inline writing, the fields are written first, then the payload is written to learn its size,
 * and then the fields are rewritten in place with that size.
 */
using System;
using System.IO;

using WelriTec;

internal class SubtitleRecord : Record
{
    private int m_win32Type;
    private int m_macType;
    private byte[] m_uid;
    private int m_tag;
    private int m_size;
    private int m_refCount;
    /// <summary>
    /// uint.MaxValue marks an entry with no delayed payload for ReadBody.
    /// </summary>
    private uint m_delayOffset;
    private int m_usage;
    private int m_nameLength;
    private int m_unused2;
    private int m_unused3;
    private Payload m_payload;
    private bool m_compressed;

    internal SubtitleRecord() : base(KeyCode2.BlipStoreEntry, 2)
    {
    }

    internal void ReadBody(BinaryReader reader)
    {
        // The delayed payload is read only with a real offset, a non-zero ref count and a non-zero
        // win32 type, and the reader's position is left wherever that read ends.
        if (m_delayOffset != uint.MaxValue && m_refCount != 0 && m_win32Type != 0)
        {
            reader.BaseStream.Position = (long)m_delayOffset;
            m_payload = RecordReader.ReadRecord(reader, GetContext()) as Payload;
        }
    }

    internal void WriteBody(BinaryWriter writer)
    {
        // The offset and size are only kept in memory and reach the stream when the fields are
        // next written.
        m_delayOffset = (uint)writer.BaseStream.Position;
        m_size = m_payload.Write(writer);
    }

    internal bool GetCompressed()
    {
        return m_compressed;
    }

    internal void SetCompressed(bool value)
    {
        m_compressed = value;
    }

    internal Payload GetPayload()
    {
        return m_payload;
    }

    internal void SetPayload(Payload value)
    {
        m_payload = value;
    }

    protected override void ReadContent(BinaryReader reader)
    {
        // This assumes the header has been read and the position is at the start of the content,
        // so end marks the first byte after this record.
        int end = (int)(reader.BaseStream.Position + GetHeader().GetLength());
        ReadFields(reader);
        // Any bytes left after the fields are read as inline payload records, and each one
        // overwrites m_payload, so the last one is kept.
        while (reader.BaseStream.Position < end)
        {
            m_compressed = true;
            m_payload = RecordReader.ReadRecord(reader, GetContext()) as Payload;
        }
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        int start = (int)writer.BaseStream.Position;
        WriteFields(writer);
        if (m_compressed)
        {
            // Back-patching step: the field block is rewritten at start so the stored size matches
            // the payload just written, and the position is then returned to the end.
            m_size = m_payload.Write(writer);
            int end = (int)writer.BaseStream.Position;
            writer.BaseStream.Position = (long)start;
            WriteFields(writer);
            writer.BaseStream.Position = (long)end;
        }
    }

    private void ReadFields(BinaryReader reader)
    {
        m_win32Type = reader.ReadByte();
        m_macType = reader.ReadByte();
        m_uid = reader.ReadBytes(16);
        m_tag = reader.ReadInt16();
        m_size = reader.ReadInt32();
        m_refCount = reader.ReadInt32();
        m_delayOffset = reader.ReadUInt32();
        m_usage = reader.ReadByte();
        m_nameLength = reader.ReadByte();
        m_unused2 = reader.ReadByte();
        m_unused3 = reader.ReadByte();
        // Name bytes are never read, so a non-zero length would leave the stream misaligned for
        // the payload.
        if (m_nameLength > 0)
            throw new InvalidOperationException(BookmarkStart.b("", 6));
    }

    private void WriteFields(BinaryWriter writer)
    {
        writer.Write((byte)m_win32Type);
        writer.Write((byte)m_macType);
        // The array is written with its current length, so anything other than 16 bytes shifts the
        // layout that ReadFields expects.
        writer.Write(m_uid);
        writer.Write((short)m_tag);
        writer.Write(m_size);
        writer.Write(m_refCount);
        writer.Write(m_delayOffset);
        writer.Write((byte)m_usage);
        writer.Write((byte)m_nameLength);
        writer.Write((byte)m_unused2);
        writer.Write((byte)m_unused3);
    }
}
