/*
 * Reads and writes a header block followed by an offset and a length, both encoded with
 * BinaryCodec. Reading checks the header right after it is read, through the overridable
 * ValidateHeader, so subclasses can require different header values.
 */
using System;
using System.IO;

internal partial class StreamHeader : RecordBase2
{
    public HeaderBlock GetHeader()
    {
        return header;
    }

    public long GetOffset()
    {
        return offset;
    }

    public void SetOffset(long value)
    {
        this.offset = value;
    }

    public long GetLength()
    {
        return length;
    }

    public void SetLength(long value)
    {
        this.length = value;
    }

    /// <summary>
    /// Accepts only the values 0, 61460, 0 and 8 from vru, vrs, vrr and vrt; any other value
    /// throws.
    /// </summary>
    protected virtual void ValidateHeader()
    {
        if (GetHeader().vru() != 0L
            || GetHeader().vrs() != 61460L
            || GetHeader().vrr() != 0L
            || GetHeader().vrt() != 8L)
        {
            throw new Exception("#6106019D6402600a beta.");
        }
    }

    protected override void ReadFields(BinaryReader reader)
    {
        GetHeader().__n19581e27de7ced00ff1ce50b(reader);
        // Runs before the offset and length are read, so a rejected header leaves both unread.
        ValidateHeader();
        SetOffset(BinaryCodec.hmx(reader));
        SetLength(BinaryCodec.hmx(reader));
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        // Writing does not validate the header.
        GetHeader().__n19581e27de7ced00ff1ce50b(writer);
        BinaryCodec.hmw(writer, GetOffset());
        BinaryCodec.hmw(writer, GetLength());
    }

    public StreamHeader()
    {
    }
}
