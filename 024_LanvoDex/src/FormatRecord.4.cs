/*
 * Reads and writes a fixed-layout record of 28 bytes in this order: a 4-byte identifier, a flags
 * byte, a packed bits byte, nine raw bytes, a mode byte, a 4-byte offset, a 4-byte field, then
 * four single bytes. The packed byte holds a 2-bit kind plus five boolean flags. WriteFields
 * mirrors ReadFields field for field, and the 4-byte field after the offset is discarded on read
 * and written as zero.
 */
using System.IO;

internal partial class FormatRecord : RecordBase {
    public int Identifier {
        get {
            return this.identifier;
        }
        set {
            this.identifier = value;
        }
    }

    public byte Flags {
        get {
            return this.flags;
        }
        set {
            this.flags = value;
        }
    }

    public byte Kind {
        get {
            return this.kind;
        }
        set {
            this.kind = value;
        }
    }

    public byte Mode {
        get {
            return this.modeCode;
        }
        set {
            this.modeCode = value;
        }
    }

    public byte Level {
        get {
            return this.level;
        }
        set {
            this.level = value;
        }
    }

    public byte Tag {
        get {
            return this.tag;
        }
        set {
            this.tag = value;
        }
    }

    protected override void ReadFields(BinaryReader reader) {
        this.identifier = reader.ReadInt32();
        this.flags = reader.ReadByte();
        // Bits 0-1 go to kind and bits 2-6 go to flags; bit 7 is not kept, so it is written back
        // as 0.
        int bits = reader.ReadByte();
        this.kind = (byte)(bits & 3);
        this.flagBit4 = (bits & 4) == 4;
        this.flagBit8 = (bits & 8) == 8;
        this.flagBit16 = (bits & 0x10) == 0x10;
        this.flagBit32 = (bits & 0x20) == 0x20;
        this.flagBit64 = (bits & 0x40) == 0x40;
        this.extraBytes = new byte[9];
        for (int num = 0; num < this.extraBytes.Length; num++) {
            this.extraBytes[num] = reader.ReadByte();
        }
        this.modeCode = reader.ReadByte();
        this.offsetValue = reader.ReadInt32();
        // This int is read and discarded; WriteFields puts 0 in its place.
        reader.ReadInt32();
        this.level = reader.ReadByte();
        this.tag = reader.ReadByte();
        this.trailerA = reader.ReadByte();
        this.trailerB = reader.ReadByte();
    }

    protected override void WriteFields(BinaryWriter writer) {
        writer.Write(this.identifier);
        writer.Write(this.flags);
        // Rebuilds the packed byte from kind and the five flags. Kind is not masked, so only
        // values 0-3 keep the flag bits intact.
        writer.Write((byte)(this.kind | (this.flagBit4 ? 4 : 0) | (this.flagBit8 ? 8 : 0) | (this.flagBit16 ? 0x10 : 0) | (this.flagBit32 ? 0x20 : 0) | (this.flagBit64 ? 0x40 : 0)));
        foreach (byte value in this.extraBytes) {
            writer.Write(value);
        }
        writer.Write(this.modeCode);
        writer.Write(this.offsetValue);
        // The literal 0 is an int, so four zero bytes are written, which matches the int skipped
        // on read.
        writer.Write(0);
        writer.Write(this.level);
        writer.Write(this.tag);
        writer.Write(this.trailerA);
        writer.Write(this.trailerB);
    }

    public FormatRecord() {
    }
}
