/*
 * Reads and writes a blip store entry: a fixed block of fields, optionally followed by an embedded
 * blip record. ReadBody and WriteBody decide whether the blip sits inline. When it does not,
 * LoadBlipAtOffset later seeks to the offset held in uer and reads the blip from there.
 * RecordBlipOffset stores that offset while the blip is being written. ReadFields and WriteFields
 * share one 36-byte layout, so their order must stay identical.
 */
using System;
using System.IO;

internal partial class BlipStoreEntry : EscherRecordBase
{
    internal BlipStoreEntry() : base(ControlCode2.Bse, 2)
    {
    }

    /// <summary>
    /// Does nothing when uer is uint.MaxValue or ueq or uel is zero. The "as" cast leaves Blip null
    /// if the record read is not a Blip, and the stream is left positioned after that record.
    /// </summary>
    internal void LoadBlipAtOffset(BinaryReader reader)
    {
        if (this.uer != uint.MaxValue && this.ueq != 0 && this.uel != 0)
        {
            reader.BaseStream.Position = (long)((ulong)this.uer);
            this.uew = ShapeRecordReader.ReadRecord(reader, this.gzx()) as Blip;
        }
    }

    internal void RecordBlipOffset(BinaryWriter writer)
    {
        // The position is captured before writing, so uer points at the first byte of the blip,
        // and uep takes whatever gzv returns.
        this.uer = (uint)writer.BaseStream.Position;
        this.uep = this.uew.gzv(writer);
    }

    internal bool IsEmbedded
    {
        get
        {
            return this.uex;
        }
        set
        {
            this.uex = value;
        }
    }

    internal Blip Blip
    {
        get
        {
            return this.uew;
        }
        set
        {
            this.uew = value;
        }
    }

    protected override void ReadBody(BinaryReader reader)
    {
        // End of this record's body; any bytes left after the fixed fields mean the blip is
        // embedded, e.g. a 36-byte body leaves none.
        int num = (int)(reader.BaseStream.Position + (long)this.gzw().pjr());
        this.ReadFields(reader);
        if (reader.BaseStream.Position < (long)num)
        {
            this.uex = true;
            this.uew = (Blip)ShapeRecordReader.ReadRecord(reader, this.gzx());
        }
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        int num = (int)writer.BaseStream.Position;
        this.WriteFields(writer);
        if (this.uex)
        {
            // The fields were first written with the old uep; after the blip is written, the
            // writer seeks back, rewrites the fields with the new uep, and returns to the end so
            // later writes follow the blip.
            this.uep = this.uew.gzv(writer);
            int dest = (int)writer.BaseStream.Position;
            writer.BaseStream.Position = (long)num;
            this.WriteFields(writer);
            writer.BaseStream.Position = (long)dest;
        }
    }

    private void ReadFields(BinaryReader reader)
    {
        this.uel = reader.ReadByte();
        this.uem = reader.ReadByte();
        this.uen = reader.ReadBytes(16);
        this.ueo = reader.ReadInt16();
        this.uep = reader.ReadInt32();
        this.ueq = reader.ReadInt32();
        this.uer = reader.ReadUInt32();
        this.ues = reader.ReadByte();
        this.uet = reader.ReadByte();
        this.ueu = reader.ReadByte();
        this.uev = reader.ReadByte();
        // A nonzero uet is rejected, so such entries can never be loaded.
        if (this.uet > 0)
        {
            throw new InvalidOperationException(Spire.CompoundFile.Doc.ClipboardData.b("1c111009151400091c1d0000151d000710191d0d0c0100191d1b000d1a011b0e14011b09011b0b19090c0c0d1b0e1600100d1b1611131c1c1b1109160c0c0f1c0d0c110f0d1b0e1100171c0d0608191a170d16000f0b0d", 14));
        }
    }

    private void WriteFields(BinaryWriter writer)
    {
        writer.Write((byte)this.uel);
        writer.Write((byte)this.uem);
        writer.Write(this.uen);
        writer.Write((short)this.ueo);
        writer.Write(this.uep);
        writer.Write(this.ueq);
        writer.Write(this.uer);
        writer.Write((byte)this.ues);
        writer.Write((byte)this.uet);
        writer.Write((byte)this.ueu);
        writer.Write((byte)this.uev);
    }
}
