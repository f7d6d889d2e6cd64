/*
 * Reads and writes a payload framed by a marker byte of 2 and a long length. Reading checks the
 * marker, then checks the length against the bytes left in the stream, then reads exactly that
 * many payload bytes. Writing emits the marker, the stored Length and the payload.
 */
using System;
using System.IO;

internal partial class LengthPrefixedRecord : RecordBase {
    internal long Length {
        get {
            return this.length;
        }
        set {
            this.length = value;
        }
    }

    internal CountedBytes Payload {
        get {
            return this.payload;
        }
        set {
            this.payload = value;
        }
    }

    public LengthPrefixedRecord() {
        this.payload = new CountedBytes();
    }

    protected override void ReadFields(BinaryReader reader) {
        int num = 17;
        // Any first byte other than 2 is rejected before the length is read.
        if (2 != reader.ReadByte()) {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("ﶯࠡㇵ⯷⯹㯻⧽㗿톁", num));
        }
        this.Length = BinaryHelper.ReadLongValue(reader);
        Stream stream = reader.BaseStream;
        // Negative lengths and lengths past the end of the stream are rejected before the buffer
        // is allocated. Using stream.Length and Position requires a seekable stream.
        if (this.Length < 0L || this.Length > stream.Length - stream.Position) {
            throw new InvalidDataException("Record length exceeds the remaining data.");
        }
        this.Payload = new CountedBytes(this.Length);
        this.Payload.Read(reader);
    }

    protected override void WriteFields(BinaryWriter writer) {
        int num = 6;
        if (this.Payload == null) {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("妙◱◳❵挷挹ꅻ뉽⍿⭁㑃", num));
        }
        writer.Write((byte)2);
        // Length is written as stored, not taken from Payload, so callers must keep the two
        // consistent.
        BinaryHelper.WriteValue(writer, this.Length);
        this.Payload.Write(writer);
    }
}
