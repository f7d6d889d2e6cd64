/*
 * Computes a 32-bit password hash and 16-byte XOR key blocks from passwords capped at 15
 * characters. GetPasswordBytes reduces each character to one byte. ComputeCrc16 and
 * ComputeChecksum turn those bytes into the high and low halves of ComputeHash, which MatchesHash
 * compares with a stored value. DeriveKeyBlock and BuildKeyBlock expand a password into 16 bytes
 * that EncodeBuffer, DecodeBuffer and ProcessStream apply cyclically.
 */
using System;
using System.IO;
using System.Text;

internal class KeyCipher
{
    public const int DefaultFormat = 68;
    public const int MaxPasswordLength = 15;
    /// <summary>
    /// Fills key-block positions past the password; BuildKeyBlock uses a local copy of the same
    /// values.
    /// </summary>
    private byte[] paddingBytes = new byte[] {187, 255, 255, 186, 255, 255, 185, 128, 0, 190, 15, 0, 191, 15, 0};
    /// <summary>
    /// Indexed by password byte count minus one, so the 15 entries cover 1 to 15 bytes.
    /// </summary>
    private ushort[] initialCodes = new ushort[] {
        57840, 7439, 52380, 33984, 4364, 3600, 61902, 12606, 6258, 57657, 54287, 34041, 10252, 43370, 20163
     };
    /// <summary>
    /// 105 entries; ComputeCrc16 uses seven per byte counting down from 104, so a 15-byte password
    /// consumes all of them.
    /// </summary>
    private ushort[] encryptionMatrix = new ushort[] {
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

    internal bool MatchesHash(string password, uint hash)
    {
        return (ComputeHash(password) == (hash & 0xffffffff));
    }

    public ushort ComputeChecksum(byte[] data)
    {
        ushort checksum = 0;
        // The byte count is prepended and the loop runs from the end, so the length byte is mixed
        // last: 3 bytes give a 4-byte buffer with buffer[0] = 3.
        byte[] buffer = new byte[data.Length + 1];
        buffer[0] = (byte) data.Length;
        System.Array.Copy(data, 0, buffer, 1, data.Length);
        for (int i = buffer.Length - 1; i >= 0; i--)
        {
            byte current = buffer[i];
            // Rotates the 15-bit checksum left by one: bit 14 moves to bit 0, the other bits shift
            // up and are masked to 15 bits, then the byte is XORed in.
            ushort highBit = (ushort) (((checksum & 16384) == 0) ? 0 : 1);
            ushort shifted = ((ushort) (checksum * 2));
            shifted = (ushort) (shifted & 32767);
            ushort combined = (ushort) (highBit | shifted);
            checksum = (ushort) (combined ^ current);
        }
        return (ushort) (checksum ^ 52811);
    }

    public byte[] DeriveKeyBlock(string password)
    {
        byte[] passwordBytes = GetPasswordBytes(password);
        ushort crc = ComputeCrc16(passwordBytes);
        int index = passwordBytes.Length;
        byte[] keyBlock = new byte[16];
        byte value;
        // For an odd count, e.g. 3 bytes, index 3 gets paddingBytes[0] with the CRC high byte and
        // index 2 the last password byte with the low byte; the loop then fills 1 and 0, so odd
        // positions use the high byte and even positions the low byte.
        if ((index % 2) == 1)
        {
            value = (byte) (crc >> 8);
            keyBlock[index] = XorBytes(paddingBytes[0], value);
            index--;
            value = (byte) (crc & 0xff);
            keyBlock[index] = XorBytes(passwordBytes[passwordBytes.Length - 1], value);
        }
        while (index > 0)
        {
            index--;
            value = (byte) (crc >> 8);
            keyBlock[index] = XorBytes(passwordBytes[index], value);
            index--;
            value = (byte) (crc & 0xff);
            keyBlock[index] = XorBytes(passwordBytes[index], value);
        }
        // Padding fills downward from index 15, two entries per pass. For 3 characters
        // paddingIndex goes 12, 10 … 0, filling 15 down to 4. For 15 characters it adds nothing.
        index = 15;
        int paddingIndex = 15 - password.Length;
        while (paddingIndex > 0)
        {
            value = (byte) (crc >> 8);
            keyBlock[index] = XorBytes(paddingBytes[paddingIndex], value);
            index--;
            paddingIndex--;
            value = (byte) (crc & 0xff);
            keyBlock[index] = XorBytes(paddingBytes[paddingIndex], value);
            index--;
            paddingIndex--;
        }
        return keyBlock;
    }

    public ushort ComputeCrc16(byte[] data)
    {
        // The starting value depends on length, and matrixIndex drops once per bit whether or not
        // the bit is set, so the last byte always uses entries 104 down to 98.
        ushort result = initialCodes[data.Length - 1];
        int matrixIndex = 104;
        for (int i = data.Length - 1; i >= 0; i--)
        {
            byte current = data[i];
            for (int bit = 0; bit < 7; bit++)
            {
                // Tests bit 6 and then doubles, so bits 6 to 0 are examined and bit 7 never
                // contributes.
                if ((current & 64) != 0)
                {
                    result ^= encryptionMatrix[matrixIndex];
                }
                current *= 2;
                matrixIndex--;
            }
        }
        return result;
    }

    public byte XorBytes(byte first, byte second)
    {
        // XOR then rotate right by one, e.g. 0x01 ^ 0x00 gives 0x80.
        return RotateRightBits((byte) (first ^ second));
    }

    public byte RotateRightBits(byte value)
    {
        int num_1 = value >> 1;
        int num_162 = value << 7;
        int num_163 = num_1 | num_162;
        // The left shift by 7 carries bit 0 to bit 7 and the modulo drops the rest: 0x03 becomes
        // 0x81.
        return (byte) (num_163 % 0x100);
    }

    public void EncodeBuffer(string password, byte[] buffer, int offset)
    {
        byte[] keyBlock = DeriveKeyBlock(password);
        int length = buffer.Length;
        for (int i = 0; i < length; i++)
        {
            byte value = buffer[i];
            // offset selects the starting key byte and wraps modulo 16; the buffer is changed in
            // place.
            value ^= keyBlock[offset];
            value <<= 5;
            buffer[i] = value;
            offset++;
            offset %= 16;
        }
    }

    public void DecodeBuffer(string password, byte[] buffer, int offset)
    {
        byte[] keyBlock = DeriveKeyBlock(password);
        int length = buffer.Length;
        for (int i = 0; i < length; i++)
        {
            byte value = buffer[i];
            value ^= keyBlock[offset];
            value >>= 5;
            buffer[i] = value;
            offset++;
            offset %= 16;
        }
    }

    public uint ComputeHash(string password)
    {
        byte[] passwordBytes = GetPasswordBytes(password);
        ushort high = ComputeCrc16(passwordBytes);
        ushort low = ComputeChecksum(passwordBytes);
        uint hash = 0u;
        // The CRC fills the upper 16 bits and the checksum the lower 16.
        hash |= (uint) (high << 16);
        hash |= low;
        return hash;
    }

    public byte[] BuildKeyBlock(string password)
    {
        uint hash = ComputeHash(password);
        // Only the CRC half feeds this key: even positions XOR with its low byte, odd positions
        // with its high byte, each then rotated right.
        ushort high = (ushort) ((hash & 0xffff0000) >> 16);
        byte highByte = (byte) ((high & 0xff00) >> 8);
        byte lowByte = (byte) (high & 0xff);
        byte[] padding = new byte[] {187, 255, 255, 186, 255, 255, 185, 128, 0, 190, 15, 0, 191, 15, 0};
        byte[] keyBlock = new byte[16];
        int index = 0;
        while (index < password.Length)
        {
            // Each character is cast straight to its low 8 bits, and padding continues from
            // padding[0] after the last character.
            keyBlock[index] = (byte) password[index];
            index++;
        }
        while (index < 16)
        {
            keyBlock[index] = padding[index - password.Length];
            index++;
        }
        index = 0;
        while (index < 16)
        {
            byte value = (byte) (keyBlock[index] ^ lowByte);
            keyBlock[index] = RotateRightBits(value);
            index++;
            value = (byte) (keyBlock[index] ^ highByte);
            keyBlock[index] = RotateRightBits(value);
            index++;
        }
        return keyBlock;
    }

    public void ProcessStream(byte[] keyBlock, MemoryStream stream, int headerLength)
    {
        if (stream == null)
        {
            return;
        }
        // Saves the first headerLength bytes so they can be restored after the whole stream has
        // been transformed.
        byte[] header = new byte[headerLength];
        stream.Position = 0L;
        stream.Read(header, 0, headerLength);
        stream.Position = 0L;
        int index = 0;
        while (stream.Position < stream.Length)
        {
            byte value = (byte) stream.ReadByte();
            byte result = (byte) (value ^ keyBlock[index]);
            // A byte that is zero, or that would become zero, is left as it is; the key index
            // still advances, so the 16-byte cycle stays aligned with stream position.
            if (value != 0 && result != 0)
            {
                stream.Position -= 1L;
                stream.WriteByte((byte) (value ^ keyBlock[index]));
            }
            index++;
            index %= 16;
        }
        stream.Position = 0L;
        // Writing the saved header back leaves the first headerLength bytes as they were.
        stream.Write(header, 0, headerLength);
    }

    private byte[] GetPasswordBytes(string password)
    {
        // Characters after the fifteenth are ignored.
        int length = Math.Min(password.Length, 15);
        byte[] result = new byte[length];
        char[] chars = password.ToCharArray();
        for (int i = 0; i < length; i++)
        {
            byte[] charBytes = Encoding.Unicode.GetBytes(chars, i, 1);
            // Takes the low UTF-16 byte, or the high byte when the low one is zero: 'A' (0x0041)
            // gives 0x41, U+0100 gives 0x01.
            result[i] = charBytes[0] != 0 ? charBytes[0] : charBytes[charBytes.Length - 1];
        }
        return result;
    }
}
