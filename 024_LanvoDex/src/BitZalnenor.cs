/// <summary>
/// Reads big- and little-endian integers and four-character tags from a stream, shifts without sign
/// fill, and compresses or inflates whole byte arrays in memory. Each integer reader consumes its
/// bytes in stream order, placing the first byte highest for big-endian and lowest for
/// little-endian. InflateBytes first calls InflateBytesChecked in strict mode and, if that returns
/// null, calls it again in lenient mode, which returns whatever was decoded before the failure.
/// </summary>
internal class BitZalnenor {
    public static int ReadUInt16BigEndian(System.IO.Stream stream) {
        return (stream.ReadByte() << 8) + stream.ReadByte();
    }

    public static int ReadUInt16LittleEndian(System.IO.Stream stream) {
        return stream.ReadByte() + (stream.ReadByte() << 8);
    }

    public static int ReadInt32BigEndian(System.IO.Stream stream) {
        // A first byte of 0x80 or more lands in the sign bit, so this result can be negative;
        // ReadUInt32BigEndian widens to long first to stay non-negative.
        return (stream.ReadByte() << 24) + (stream.ReadByte() << 16) + (stream.ReadByte() << 8) + stream.ReadByte();
    }

    public static long ReadUInt32BigEndian(System.IO.Stream stream) {
        // Example: bytes FF 00 00 01 give 4278190081.
        return ((long)stream.ReadByte() << 24) + (stream.ReadByte() << 16) + (stream.ReadByte() << 8) + stream.ReadByte();
    }

    public static int ReadShortBigEndian(System.IO.Stream stream) {
        return (stream.ReadByte() << 8) + stream.ReadByte();
    }

    public static int ReadUShortBigEndian(System.IO.Stream stream) {
        return (stream.ReadByte() << 8) + stream.ReadByte();
    }

    public static string ReadTag(System.IO.Stream stream) {
        System.Text.StringBuilder tag = new System.Text.StringBuilder();
        for (int i = 0; i < 4; i++) {
            tag.Append((char)stream.ReadByte());
        }

        return tag.ToString();
    }

    public static void SkipBytes(System.IO.Stream stream, int count) {
        // Moves Position without reading, so the stream must support seeking.
        stream.Position += count;
    }

    public static int UnsignedShiftRight(int value, int shift) {
        if (shift < 1) {
            return value;
        }

        // Casting to uint fills the high bits with zeros, so -8 shifted by 1 gives 2147483644.
        return (int)((uint)value >> shift);
    }

    public static byte[] CompressBytes(byte[] data) {
        using (System.IO.MemoryStream output = new System.IO.MemoryStream()) {
            DeflateWriter writer = new DeflateWriter(output, 9);
            writer.Write(data, 0, data.Length);
            writer.adre();
            return output.ToArray();
        }
    }

    public static byte[] InflateBytes(byte[] data) {
        byte[] result = InflateBytesChecked(data, true);
        if (result == null) {
            return InflateBytesChecked(data, false);
        }

        return result;
    }

    public static byte[] InflateBytesChecked(byte[] data, bool strict) {
        byte[] result;
        System.IO.MemoryStream input = new System.IO.MemoryStream(data);
        InflateReader reader = new InflateReader(input);
        System.IO.MemoryStream output = new System.IO.MemoryStream();
        // In lenient mode a one-byte buffer means every byte decoded before an exception is
        // already in output.
        byte[] buffer = new byte[strict ? 4092 : 1];
        try {
            int read;
            while ((read = reader.Read(buffer, 0, buffer.Length)) > 0) {
                output.Write(buffer, 0, read);
            }

            reader.Close();
            output.Close();
            result = output.ToArray();
        } catch {
            if (strict) {
                result = null;
            } else {
                // Returns the partial output rather than null.
                result = output.ToArray();
            }
        } finally {
            reader.Close();
            output.Close();
        }

        return result;
    }
}
