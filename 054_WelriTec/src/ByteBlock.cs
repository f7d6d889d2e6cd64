internal partial class ByteBlock {
    /// <summary>
    /// A Clone shares this array with its source, because MemberwiseClone copies the reference
    /// only.
    /// </summary>
    private byte[] data;
    internal ByteBlock() {
    }

    internal ByteBlock(byte[] data) {
        this.data = data;
    }

    internal ByteBlock(System.IO.BinaryReader reader, int length) {
        data = reader.ReadBytes(length);
    }

    internal ByteBlock Clone() {
        return (ByteBlock)MemberwiseClone();
    }

    public override int GetHashCode() {
        // The hash is a CRC computed over the bytes.
        return new WelriTec.Fields.Shape.CrcMaker().MakeCRC(data);
    }

    internal bool Equals(ByteBlock other) {
        // Compares contents, not references; other must not be null because other.data is read.
        return ByteArrayUtil.BytesEqual(data, other.data);
    }

    internal byte[] Data {
        get {
            return data;
        }
        set {
            data = value;
        }
    }
}
