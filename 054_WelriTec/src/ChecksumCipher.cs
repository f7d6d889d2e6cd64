using System;

using System.IO;

using System.Text;

internal class ChecksumCipher
{
public const int UnencryptedHeaderLength = 68;
public const int MaxPasswordLength = 15;
    internal bool VerifyHash(string password, uint expected)
    {
        uint hash = ComputeHashValue(password);
        return hash == (expected & 4294967295ul);
    }

public ushort ComputeChecksum16(byte[] data)
    {
        ushort checksum = 0;
        byte[] buffer = new byte[data.Length + 1];
        buffer[0] = (byte)data.Length;
        Array.Copy(data, 0, buffer, 1, data.Length);
        for (int index = buffer.Length - 1; index >= 0; index--)
        {
            byte current = buffer[index];
            if ((checksum & 16384) != 0)
            {
                ushort highBit = 1;
                ushort shifted = (ushort)(checksum * 2 & 32767);
                ushort combined = (ushort)(highBit | shifted);
                checksum = (ushort)(combined ^ current);
            }
            else
            {
                ushort highBit = 0;
                ushort shifted = (ushort)(checksum * 2 & 32767);
                ushort combined = (ushort)(highBit | shifted);
                checksum = (ushort)(combined ^ current);
            }
        }

        return (ushort)(checksum ^ 52811);
    }

    public byte[] BuildKeyBlock(string password)
    {
        byte[] passwordBytes = GetPasswordBytes(password);
        ushort key = ComputeCrc16(passwordBytes);
        int index = passwordBytes.Length;
        byte[] block = new byte[16];
        if (index % 2 == 1)
        {
            byte high = (byte)(key >> 8);
            block[index] = XorAndRotate(padBytes[0], high);
            index--;
            byte low = (byte)(key & 255);
            byte last = passwordBytes[passwordBytes.Length - 1];
            block[index] = XorAndRotate(last, low);
        }

        while (index > 0)
        {
            index--;
            block[index] = XorAndRotate(passwordBytes[index], (byte)(key >> 8));
            index--;
            block[index] = XorAndRotate(passwordBytes[index], (byte)(key & 255));
        }

        index = 15;
        for (int padIndex = 15 - password.Length; padIndex > 0; )
        {
            block[index] = XorAndRotate(padBytes[padIndex], (byte)(key >> 8));
            index--;
            padIndex--;
            block[index] = XorAndRotate(padBytes[padIndex], (byte)(key & 255));
            index--;
            padIndex--;
        }

        return block;
    }

    public ushort ComputeCrc16(byte[] data)
    {
        ushort key = initialCodes[data.Length - 1];
        for (int matrixIndex = 104, index = data.Length - 1; index >= 0; index--)
        {
            byte current = data[index];
            for (int bit = 0; bit < 7; bit++)
            {
                if ((current & 64) != 0)
                {
                    key ^= xorMatrix[matrixIndex];
                }

                current *= 2;
                matrixIndex--;
            }
        }

        return key;
    }

    public byte XorAndRotate(byte value, byte mask)
    {
        return RotateRight((byte)(value ^ mask));
    }

    public byte RotateRight(byte value)
    {
        int right = value >> 1;
        int left = value << 7;
        int combined = right | left;
        return (byte)(combined % 256);
    }

    private byte[] padBytes = new byte[] { 187, 255, 255, 186, 255, 255, 185, 128, 0, 190, 15, 0, 191, 15, 0 };
    public void Encrypt(string password, byte[] data, int offset)
    {
        byte[] keyBlock = BuildKeyBlock(password);
        for (int index = 0, length = data.Length; index < length; index++)
        {
            byte value = data[index];
            value ^= keyBlock[offset];
            value <<= 5;
            data[index] = value;
            offset++;
            offset %= 16;
        }
    }

    public void Decrypt(string password, byte[] data, int offset)
    {
        byte[] keyBlock = BuildKeyBlock(password);
        for (int index = 0, length = data.Length; index < length; index++)
        {
            byte value = data[index];
            value ^= keyBlock[offset];
            value >>= 5;
            data[index] = value;
            offset++;
            offset %= 16;
        }
    }

    private ushort[] initialCodes = new ushort[] { 57840, 7439, 52380, 33984, 4364, 3600, 61902, 12606, 6258, 57657, 54287, 34041, 10252, 43370, 20163 };
    private ushort[] xorMatrix = new ushort[] { 44796, 19929, 39858, 10053, 20106, 40212, 10761, 31585, 63170, 64933, 60267, 50935, 40399, 11199, 17763, 35526, 1453, 2906, 5812, 11624, 23248, 885, 1770, 3540, 7080, 14160, 28320, 56640, 55369, 41139, 20807, 41614, 21821, 43642, 17621, 28485, 56970, 44341, 19019, 38038, 14605, 29210, 60195, 50791, 40175, 10751, 21502, 43004, 24537, 18387, 36774, 3949, 7898, 15796, 31592, 63184, 47201, 24803, 49606, 37805, 14203, 28406, 56812, 17824, 35648, 1697, 3394, 6788, 13576, 27152, 43601, 17539, 35078, 557, 1114, 2228, 4456, 30388, 60776, 51953, 34243, 7079, 14158, 28316, 14128, 28256, 56512, 43425, 17251, 34502, 7597, 13105, 26210, 52420, 35241, 883, 1766, 3532, 4129, 8258, 16516, 33032, 4657, 9314, 18628 };
    public uint ComputeHashValue(string password)
    {
        byte[] passwordBytes = GetPasswordBytes(password);
        ushort key = ComputeCrc16(passwordBytes);
        ushort verifier = ComputeChecksum16(passwordBytes);
        uint hash = 0;
        hash = (uint)((ulong)hash | (ulong)((ulong)key << 16));
        hash |= verifier;
        return hash;
    }

    public byte[] DeriveKeyBlock(string password)
    {
        uint hash = ComputeHashValue(password);
        ushort key = (ushort)((hash & 4294901760u) >> 16);
        byte high = (byte)((key & 65280) >> 8);
        byte low = (byte)(key & 255);
        byte[] pad = new byte[] { 187, 255, 255, 186, 255, 255, 185, 128, 0, 190, 15, 0, 191, 15, 0 };
        byte[] block = new byte[16];
        int index;
        for (index = 0; index < password.Length; index++)
        {
            block[index] = (byte)password[index];
        }

        for (; index < 16; index++)
        {
            block[index] = pad[index - password.Length];
        }

        for (index = 0; index < 16; index++)
        {
            byte value = (byte)(block[index] ^ low);
            block[index] = RotateRight(value);
            index++;
            value = (byte)(block[index] ^ high);
            block[index] = RotateRight(value);
        }

        return block;
    }

    public void ProcessStream(byte[] keyBlock, MemoryStream stream, int headerLength)
    {
        if (stream != null)
        {
            byte[] header = new byte[headerLength];
            stream.Position = 0;
            stream.Read(header, 0, headerLength);
            stream.Position = 0;
            int keyIndex = 0;
            while (stream.Position < stream.Length)
            {
                byte current = (byte)stream.ReadByte();
                byte transformed = (byte)(current ^ keyBlock[keyIndex]);
                if (current != 0 && transformed != 0)
                {
                    stream.Position -= 1;
                    stream.WriteByte((byte)(current ^ keyBlock[keyIndex]));
                }

                keyIndex++;
                keyIndex %= 16;
            }

            stream.Position = 0;
            stream.Write(header, 0, headerLength);
        }
    }

    private byte[] GetPasswordBytes(string password)
    {
        int length = Math.Min(password.Length, 15);
        byte[] result = new byte[length];
        char[] chars = password.ToCharArray();
        for (int index = 0; index < length; index++)
        {
            byte[] charBytes = Encoding.Unicode.GetBytes(chars, index, 1);
            result[index] = charBytes[0] != 0 ? charBytes[0] : charBytes[charBytes.Length - 1];
        }

        return result;
    }

}
