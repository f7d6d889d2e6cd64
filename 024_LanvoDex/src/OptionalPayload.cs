/// <summary>
/// Wraps a BinaryPayload behind a presence byte of 1. Write refuses a null payload and emits that
/// byte first, Read rejects any other byte before reading the payload, and TryConsumeFlag only
/// tests for the byte.
/// </summary>
internal class OptionalPayload : SerializableBase {
    private BinaryPayload payload;

    internal BinaryPayload Payload {
        get { return payload; }
        set { payload = value; }
    }

    protected override void Read(System.IO.BinaryReader reader) {
        if (1 != reader.ReadByte()) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        Payload.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void Write(System.IO.BinaryWriter writer) {
        if (Payload == null) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        writer.Write((byte)1);

        Payload.__n353767b239099863e13ca954(writer);
    }

    public bool TryConsumeFlag(System.IO.BinaryReader reader) {
        if (1 != reader.ReadByte()) {
            // Steps back one byte so that a byte other than 1 is left for the next read; this
            // needs a seekable stream.
            reader.BaseStream.Position -= 1L;

            return false;
        }

        return true;
    }

    public OptionalPayload() {
        payload = new BinaryPayload();
    }
}
