/*
 * Fixed-layout block whose public fields Serialize writes in declaration order through a
 * BinaryWriter, with multi-byte values in little-endian order. Reset sets every field back to zero
 * without resizing payload or tail.
 */
using System;
using System.IO;

internal class StreamBlock
{

    public byte kind;
    public byte version;
    public byte status;
    public byte mode;
    public int count;
    public ushort code;
    public int size;
    public byte attribute;
    public byte[] payload = new byte[13];
    public byte marker;
    public byte[] tail = new byte[3];

    public int GetSerializedLength()
    {
        // 15 covers kind through attribute: four single bytes, count 4, code 2, size 4 and
        // attribute 1. With the default arrays the total is 15 + 13 + 1 + 3 = 32.
        return 15 + payload.Length + 1 + tail.Length;
    }

    public byte[] Serialize()
    {
        var stream = new MemoryStream(GetSerializedLength());

        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            writer.Write(kind);
            writer.Write(version);
            writer.Write(status);
            writer.Write(mode);
            writer.Write(count);
            writer.Write(code);
            writer.Write(size);
            writer.Write(attribute);
            writer.Write(payload);
            writer.Write(marker);
            writer.Write(tail);
        }

        return stream.GetBuffer();
    }

    public void Reset()
    {
        this.kind = 0;
        this.version = 0;
        this.status = 0;
        this.mode = 0;
        this.count = 0;
        this.code = 0;
        this.size = 0;
        this.attribute = 0;
        System.Array.Clear(payload, 0, payload.Length);
        this.marker = 0;
        System.Array.Clear(tail, 0, tail.Length);
    }
}
