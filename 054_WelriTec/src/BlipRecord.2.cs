/*
 * Reads and writes a BLIP store entry. Each entry has a 36-byte header, and picture data may
 * follow it inline or sit at a stream offset held in aebx. WriteContent writes the header and any
 * payload, then rewrites the header so aebv matches what writing the payload returned.
 */
using System;

using System.IO;

internal partial class BlipRecord : Record
{
    internal BlipRecord()
        : base(RecordType.BlipStoreEntry, 2)
    {

    }
    internal void ReadPicture(System.IO.BinaryReader reader)
    {

        // The payload is read only when the offset is not 0xffffffff and both aebw and aebr are
        // nonzero.
        if ((aebx != 0xffffffff) && (aebw != 0) && (aebr != 0))
        {
            reader.BaseStream.Position = (long)this.aebx;
            this.aecc = BlipDataReader.acsx(reader, eyn()) as BlipData;
        }
    }
    internal void WritePicture(System.IO.BinaryWriter writer)
    {
        // Stores the current position as the offset, so ReadPicture can later seek back to it.
        this.aebx = (uint)writer.BaseStream.Position;
        this.aebv = this.aecc.eyl(writer);
    }
    internal bool HasPayload
    {
        get
        {
            return this.aecd;
        }
        set
        {
            this.aecd = value;
        }
    }
    internal BlipData Payload
    {
        get
        {
            return this.aecc;
        }
        set
        {
            this.aecc = value;
        }
    }
    protected override void ReadContent(System.IO.BinaryReader reader)
    {
        // The end is the start position plus the record length. For example, a start of 100 and a
        // length of 40 give 140, so 4 bytes remain after the 36-byte header.
        int end = (int)(reader.BaseStream.Position + (long)this.eym().rwf());
        this.ReadHeader(reader);
        while (reader.BaseStream.Position < end)
        {
            // If several payloads fit before the end, only the last one read is kept.
            this.aecd = true;
            this.aecc = (BlipData)BlipDataReader.acsx(reader, eyn());
        }
    }
    protected override void WriteContent(System.IO.BinaryWriter writer)
    {
        int end = 0;
        int start = (int)writer.BaseStream.Position;
        this.WriteHeader(writer);
        if (this.aecd)
        {
            this.aebv = this.aecc.eyl(writer);
            end = (int)writer.BaseStream.Position;
            // The header is rewritten in place with the updated aebv. The stream then returns to
            // the end so that later writes follow the payload.
            writer.BaseStream.Position = (long)start;
            this.WriteHeader(writer);
            writer.BaseStream.Position = (long)end;
        }
    }
    private void ReadHeader(System.IO.BinaryReader reader)
    {
        this.aebr = reader.ReadByte();
        this.aebs = reader.ReadByte();
        this.aebt = reader.ReadBytes(16);
        this.aebu = reader.ReadInt16();
        this.aebv = reader.ReadInt32();
        this.aebw = reader.ReadInt32();
        this.aebx = reader.ReadUInt32();
        this.aeby = reader.ReadByte();
        this.aebz = reader.ReadByte();
        this.aeca = reader.ReadByte();
        this.aecb = reader.ReadByte();
        // A nonzero name length is rejected, because no name bytes are read.
        if (this.aebz > 0)
        {
            throw new System.InvalidOperationException("Found a BLIP with a name and this is not yet supported.");
        }
    }
    private void WriteHeader(System.IO.BinaryWriter writer)
    {
        writer.Write((byte)this.aebr);
        writer.Write((byte)this.aebs);
        writer.Write(this.aebt);
        writer.Write((short)this.aebu);
        writer.Write(this.aebv);
        writer.Write(this.aebw);
        writer.Write(this.aebx);
        writer.Write((byte)this.aeby);
        writer.Write((byte)this.aebz);
        writer.Write((byte)this.aeca);
        writer.Write((byte)this.aecb);
    }
}
