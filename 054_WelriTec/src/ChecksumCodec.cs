/*
 * Derives 16-bit keys and checks from up to 15 characters of text and uses them to mask bytes.
 * ComputeTableCrc and ComputeCrc16 both start from GetTextBytes, and ComputeChecksum packs their
 * two results into one uint, which VerifyChecksum compares against a given value.
 * BuildCheckedBlock and BuildKeyBlock spread the table key over a 16-byte block by XOR and a
 * one-bit right rotation. EncryptInPlace, DecryptInPlace and ProcessStream walk data against such
 * a block, wrapping every 16 bytes. Empty text throws in ComputeTableCrc.
 */
using System;
using System.IO;
using System.Text;

internal class ChecksumCodec {
    public const int SignatureLength = 68;
    public const int MaxKeyLength = 15;

    internal bool VerifyChecksum(string text, uint expected) {
        uint checksum = this.ComputeChecksum(text);
        return checksum == (expected & 4294967295u);
    }

    /// <summary>
    /// Walks the buffer from its last byte down to the length byte at index 0. Each step rotates
    /// crc left by one bit within 15 bits, so bit 14 wraps to bit 0, and then XORs in the byte. For
    /// empty data the only step leaves crc at 0, so the result is just the final constant 52811.
    /// </summary>
    public ushort ComputeCrc16(byte[] data) {
        ushort crc = 0;
        byte[] buffer = new byte[data.Length + 1];
        buffer[0] = (byte)data.Length;
        Array.Copy(data, 0, buffer, 1, data.Length);
        for (int index = buffer.Length - 1; index >= 0; index--) {
            ushort carry = (ushort)(((crc & 16384) != 0) ? 1 : 0);
            ushort shifted = (ushort)(crc * 2 & 32767);
            ushort rotated = (ushort)(carry | shifted);
            crc = (ushort)(rotated ^ buffer[index]);
        }

        return (ushort)(crc ^ 52811);
    }

    public byte[] BuildCheckedBlock(string text) {
        byte[] bytes = this.GetTextBytes(text);
        ushort key = this.ComputeTableCrc(bytes);
        int index = bytes.Length;
        byte[] block = new byte[16];
        // For odd lengths the slot just past the text gets padBytes[0] under the high key byte,
        // and the last text byte gets the low key byte, which leaves an even count for the
        // pairwise loop. Overall, even positions are masked with the low byte and odd ones with
        // the high byte; for length 3, slots 3 through 15 take padBytes[0] through padBytes[12].
        if (index % 2 == 1) {
            byte high = (byte)(key >> 8);
            block[index] = this.XorAndRotate(this.padBytes[0], high);
            index--;

            byte low = (byte)(key & 0xFF);
            block[index] = this.XorAndRotate(bytes[bytes.Length - 1], low);
        }

        while (index > 0) {
            index--;
            block[index] = this.XorAndRotate(bytes[index], (byte)(key >> 8));
            index--;
            block[index] = this.XorAndRotate(bytes[index], (byte)(key & 0xFF));
        }

        index = 15;
        // This uses text.Length rather than the capped byte count, so text of 15 or more
        // characters gets no padding from this loop.
        int padIndex = 15 - text.Length;
        while (padIndex > 0) {
            block[index] = this.XorAndRotate(this.padBytes[padIndex], (byte)(key >> 8));
            index--;
            padIndex--;

            block[index] = this.XorAndRotate(this.padBytes[padIndex], (byte)(key & 0xFF));
            index--;
            padIndex--;
        }

        return block;
    }

    public ushort ComputeTableCrc(byte[] data) {
        // This throws for empty input or input over 15 bytes, because initialCodes has 15 entries.
        // Bytes are read last to first, seven bits each from bit 6 down. matrixIndex drops for
        // every bit, set or not, so the last byte uses entries 104 to 98 and a 15-byte input
        // consumes all 105 entries.
        ushort crc = this.initialCodes[data.Length - 1];
        int matrixIndex = 104;
        for (int index = data.Length - 1; index >= 0; index--) {
            byte value = data[index];
            for (int bit = 0; bit < 7; bit++) {
                if ((value & 64) != 0) {
                    crc = (ushort)(crc ^ this.xorMatrix[matrixIndex]);
                }

                value = (byte)(value * 2 & 255);
                matrixIndex--;
            }
        }

        return crc;
    }

    public byte XorAndRotate(byte value, byte mask) {
        return this.RotateRight((byte)(value ^ mask));
    }

    public byte RotateRight(byte value) {
        // Rotates right by one bit within a byte: 0x01 becomes 0x80 and 0x02 becomes 0x01.
        int low = value >> 1;
        int high = value << 7;
        int combined = low | high;
        return (byte)(combined % 256);
    }

    public void EncryptInPlace(string text, byte[] data, int offset) {
        // offset must start within 0 to 15, since it indexes the block before the first wrap. The
        // left shift by 5 keeps only the three low bits of each masked byte.
        byte[] block = this.BuildCheckedBlock(text);
        for (int index = 0; index < data.Length; index++) {
            byte value = data[index];
            value = (byte)(value ^ block[offset]);
            value = (byte)(value << 5);
            data[index] = value;
            offset = (offset + 1) % 16;
        }
    }

    public void DecryptInPlace(string text, byte[] data, int offset) {
        byte[] block = this.BuildCheckedBlock(text);
        for (int index = 0; index < data.Length; index++) {
            byte value = (byte)(data[index] ^ block[offset]);
            data[index] = (byte)(value / 32);
            offset = (offset + 1) % 16;
        }
    }

    public uint ComputeChecksum(string text) {
        byte[] bytes = this.GetTextBytes(text);
        ushort tableCrc = this.ComputeTableCrc(bytes);
        ushort crc = this.ComputeCrc16(bytes);
        uint checksum = 0u;
        checksum |= (uint)tableCrc << 16;
        checksum |= crc;
        return checksum;
    }

    public byte[] BuildKeyBlock(string text) {
        uint checksum = this.ComputeChecksum(text);
        ushort key = (ushort)((checksum & 0xFFFF0000u) >> 16);
        byte high = (byte)((key & 0xFF00) >> 8);
        byte low = (byte)(key & 0xFF);
        byte[] pad = new byte[]
        {
            187,
            byte.MaxValue,
            byte.MaxValue,
            186,
            byte.MaxValue,
            byte.MaxValue,
            185,
            128,
            0,
            190,
            15,
            0,
            191,
            15,
            0
        };
        byte[] block = new byte[16];
        int index = 0;
        // Characters are cast straight to byte, keeping their low 8 bits, and text of more than 16
        // characters throws IndexOutOfRangeException here. The tail is filled from a local array
        // holding the same values as padBytes, starting at index 0.
        while (index < text.Length) {
            block[index] = (byte)text[index];
            index++;
        }

        while (index < 16) {
            block[index] = pad[index - text.Length];
            index++;
        }

        index = 0;
        while (index < 16) {
            block[index] = this.RotateRight((byte)(block[index] ^ low));
            index++;
            block[index] = this.RotateRight((byte)(block[index] ^ high));
            index++;
        }

        return block;
    }

    public void ProcessStream(byte[] key, MemoryStream stream, int headerLength) {
        if (stream == null) {
            return;
        }

        byte[] header = new byte[headerLength];
        stream.Position = 0L;
        stream.Read(header, 0, headerLength);
        stream.Position = 0L;
        int keyIndex = 0;
        while (stream.Position < stream.Length) {
            byte value = (byte)stream.ReadByte();
            byte mixed = (byte)(value ^ key[keyIndex]);
            // Bytes that are zero or equal to the current key byte are left as they are. keyIndex
            // still advances for them, so the key stays aligned with stream positions.
            if (value != 0 && mixed != 0) {
                stream.Position -= 1L;
                stream.WriteByte((byte)(value ^ key[keyIndex]));
            }

            keyIndex = (keyIndex + 1) % 16;
        }

        stream.Position = 0L;
        // Writes the saved leading bytes back, so the first headerLength bytes end up as they
        // were.
        stream.Write(header, 0, headerLength);
    }

    private byte[] GetTextBytes(string text) {
        int length = Math.Min(text.Length, 15);
        byte[] result = new byte[length];
        char[] chars = text.ToCharArray();
        for (int index = 0; index < length; index++) {
            byte[] bytes = Encoding.Unicode.GetBytes(chars, index, 1);
            // Keeps the low byte of each UTF-16 code unit, or the high byte when the low one is
            // zero: U+0041 gives 0x41 and U+0100 gives 0x01.
            result[index] = (bytes[0] != 0) ? bytes[0] : bytes[bytes.Length - 1];
        }

        return result;
    }

    private byte[] padBytes = new byte[]
    {
        187, 255, 255, 186, 255, 255, 185, 128, 0, 190, 15, 0, 191, 15, 0
    };

    private ushort[] initialCodes = new ushort[]
    {
        57840, 7439, 52380, 33984, 4364, 3600, 61902, 12606, 6258, 57657,
        54287, 34041, 10252, 43370, 20163
    };

    private ushort[] xorMatrix = new ushort[]
    {
        44796, 19929, 39858, 10053, 20106, 40212, 10761, 31585, 63170, 64933,
        60267, 50935, 40399, 11199, 17763, 35526, 1453, 2906, 5812, 11624,
        23248, 885, 1770, 3540, 7080, 14160, 28320, 56640, 55369, 41139,
        20807, 41614, 21821, 43642, 17621, 28485, 56970, 44341, 19019, 38038,
        14605, 29210, 60195, 50791, 40175, 10751, 21502, 43004, 24537, 18387,
        36774, 3949, 7898, 15796, 31592, 63184, 47201, 24803, 49606, 37805,
        14203, 28406, 56812, 17824, 35648, 1697, 3394, 6788, 13576, 27152,
        43601, 17539, 35078, 557, 1114, 2228, 4456, 30388, 60776, 51953,
        34243, 7079, 14158, 28316, 14128, 28256, 56512, 43425, 17251, 34502,
        7597, 13105, 26210, 52420, 35241, 883, 1766, 3532, 4129, 8258,
        16516, 33032, 4657, 9314, 18628
    };
}
