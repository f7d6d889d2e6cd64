/*
 * Holds one fixed-layout block as public fields and turns it into bytes. Serialize writes the
 * fields in declaration order through a BinaryWriter into a MemoryStream sized by
 * GetSerializedLength, and Reset zeroes every field while keeping both arrays at their current
 * lengths.
 */
using System;
using System.IO;

internal class DataBlock
{

    public byte[] header = new byte[10];
    public byte type;
    public byte version;
    public int count;
    public byte status;
    public byte attribute;
    public byte[] body = new byte[13];
    public byte marker;

    public int GetSerializedLength()
    {
        // Sum of field sizes in write order: 10 + 1 + 1 + 4 + 1 + 1 + 13 + 1 = 32 bytes with the
        // default arrays; header or body arrays of other lengths change the total.
        return this.header.Length + 1 + 1 + 4 + 1 + 1 + this.body.Length + 1;
    }

    public byte[] Serialize()
    {
        byte[] buffer;
        using (var stream = new MemoryStream(GetSerializedLength()))
        {
            BinaryWriter binaryWriter = null;

            try
            {
                binaryWriter = new BinaryWriter(stream);
                binaryWriter.Write(this.header);
                binaryWriter.Write(this.type);
                binaryWriter.Write(this.version);
                // count goes out as four bytes in little-endian order, which is how BinaryWriter
                // writes an int.
                binaryWriter.Write(this.count);
                binaryWriter.Write(this.status);
                binaryWriter.Write(this.attribute);
                binaryWriter.Write(this.body);
                binaryWriter.Write(this.marker);
            }
            finally
            {
                if (binaryWriter != null)
                {
                    binaryWriter.Dispose();
                }
            }
            // GetBuffer hands back the stream's underlying array rather than a copy; with the
            // default arrays it was allocated at exactly the 32 bytes written.
            buffer = stream.GetBuffer();
        }
        return buffer;
    }

    public void Reset()
    {
        System.Array.Clear(this.header, 0, this.header.Length);
        this.type = 0;
        this.version = 0;
        this.count = 0;
        this.status = 0;
        this.attribute = 0;
        System.Array.Clear(this.body, 0, this.body.Length);
        this.marker = 0;
    }
}
