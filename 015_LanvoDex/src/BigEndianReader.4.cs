/// <summary>
/// Reads binary data from a stream like BinaryReader, but can decode multi-byte numbers stored
/// most-significant byte first. Each numeric override checks one flag, set only by the
/// three-argument constructor: if it is set, the method reads the value's bytes, reverses them and
/// converts them with BitConverter; otherwise it calls the base method. Reads that are not
/// overridden, such as ReadByte and ReadString, keep the base behaviour.
/// </summary>
internal class BigEndianReader : System.IO.BinaryReader {
    /// <summary>
    /// Stays false unless the three-argument constructor sets it, and it cannot change after
    /// construction.
    /// </summary>
    private bool bigEndian;

    /// <summary>
    /// Leaves the flag false, so every read uses the base little-endian decoding.
    /// </summary>
    public BigEndianReader(System.IO.Stream input) : base (input) {
        
    }

    public BigEndianReader(System.IO.Stream input, System.Text.Encoding encoding) : base (input, encoding) {
        
    }

    public BigEndianReader(System.IO.Stream input, System.Text.Encoding encoding, bool bigEndian) : base (input, encoding) {
        this.bigEndian = bigEndian;
    }

    public override decimal ReadDecimal() {
        if (this.bigEndian) {
            // ReadBytes can return fewer than 16 bytes at the end of the stream, and the
            // BitConverter calls then throw.
            byte[] buffer = this.ReadBytes(0x10);
            // Reversing all 16 bytes also reverses the order of the four ints. The last four
            // stream bytes become lo, then mid, then hi, and the first four become flags. For
            // example, a stream of fifteen 00 bytes and a final 05 gives lo = 5, so the result is
            // 5m.
            System.Array.Reverse(buffer);
            return new decimal(new int[] { System.BitConverter.ToInt32(buffer, 0), System.BitConverter.ToInt32(buffer, 4), System.BitConverter.ToInt32(buffer, 8), System.BitConverter.ToInt32(buffer, 12) });
        }
        return base.ReadDecimal();
    }

    public override double ReadDouble() {
        if (this.bigEndian) {
            byte[] buffer = this.ReadBytes(8);
            System.Array.Reverse(buffer);
            return System.BitConverter.ToDouble(buffer, 0);
        }
        return base.ReadDouble();
    }

    public override short ReadInt16() {
        if (this.bigEndian) {
            // On a little-endian host, stream bytes 01 02 become 02 01, which ToInt16 reads as
            // 0x0102 = 258.
            byte[] buffer = this.ReadBytes(2);
            System.Array.Reverse(buffer);
            return System.BitConverter.ToInt16(buffer, 0);
        }
        return base.ReadInt16();
    }

    public override int ReadInt32() {
        if (this.bigEndian) {
            byte[] buffer = this.ReadBytes(4);
            System.Array.Reverse(buffer);
            return System.BitConverter.ToInt32(buffer, 0);
        }
        return base.ReadInt32();
    }

    public override long ReadInt64() {
        if (this.bigEndian) {
            byte[] buffer = this.ReadBytes(8);
            System.Array.Reverse(buffer);
            return System.BitConverter.ToInt64(buffer, 0);
        }
        return base.ReadInt64();
    }

    public override float ReadSingle() {
        if (this.bigEndian) {
            byte[] buffer = this.ReadBytes(4);
            System.Array.Reverse(buffer);
            return System.BitConverter.ToSingle(buffer, 0);
        }
        return base.ReadSingle();
    }

    public override ushort ReadUInt16() {
        if (this.bigEndian) {
            byte[] buffer = this.ReadBytes(2);
            System.Array.Reverse(buffer);
            return System.BitConverter.ToUInt16(buffer, 0);
        }
        return base.ReadUInt16();
    }

    public override uint ReadUInt32() {
        if (this.bigEndian) {
            byte[] buffer = this.ReadBytes(4);
            System.Array.Reverse(buffer);
            return System.BitConverter.ToUInt32(buffer, 0);
        }
        return base.ReadUInt32();
    }

    public override ulong ReadUInt64() {
        if (this.bigEndian) {
            byte[] buffer = this.ReadBytes(8);
            System.Array.Reverse(buffer);
            return System.BitConverter.ToUInt64(buffer, 0);
        }
        return base.ReadUInt64();
    }
}
