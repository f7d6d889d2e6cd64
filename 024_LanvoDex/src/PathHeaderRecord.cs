/*
 * Reads a header, validates it, then reads two unsigned 32-bit offsets. Write emits the same
 * fields in the same order without validating them. Subclasses change only the accepted record
 * type, by overriding ValidateHeader.
 */
using System;
using LanvoDex.General;
using System.IO;
internal partial class PathHeaderRecord : RecordBase
{
    public ByteBuffer6 Header
    {
        get { return header; }
    }

    public long StartOffset
    {
        get { return startOffset; }
        set { startOffset = value; }
    }

    public long EndOffset
    {
        get { return endOffset; }
        set { endOffset = value; }
    }

    /// <summary>
    /// The header must have version 0, instance 0, length 8 and type 61460. A length of 8 matches
    /// the two 4-byte offsets that follow.
    /// </summary>
    protected virtual void ValidateHeader()
    {
        //check if the other fields are correct
        if (this.Header.Version != 0 || this.Header.Length != 8 ||
            this.Header.RecordType != 61460 || this.Header.Instance != 0)
        {
            throw new Exception("");
        }
    }

    protected override void Read(System.IO.BinaryReader reader)
    {
        Header.Deserialize(reader);
        this.ValidateHeader();
        // The offsets are held as long, but each is read and written as an unsigned 32-bit value.
        this.StartOffset = BinaryHelper.ReadUInt32(reader);
        this.EndOffset = BinaryHelper.ReadUInt32(reader);
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        this.Header.Serialize(writer);
        BinaryHelper.WriteUInt32(writer, this.StartOffset);
        BinaryHelper.WriteUInt32(writer, this.EndOffset);
    }

    public PathHeaderRecord()
    {
    }
}
