/*
 * Implements the traditional ZIP stream cipher. Three 32-bit keys start at fixed values, and
 * SetPassword mixes each password byte into them. Every processed byte then takes a keystream byte
 * from NextKeyByte and advances the keys through UpdateKeys. The state belongs to one instance,
 * changes with each byte and has no reset, so the header and then the data must pass through one
 * instance in order. CreateFromStream checks a ZIP entry's 12-byte encryption header to tell
 * whether the password matches.
 */
using System;
using LanvoDex.Actions;

internal class ZipCipher
{
    private readonly uint[] keys = new uint[] { 0x12345678u, 0x23456789u, 0x34567890u };
    private readonly Crc32Table crcTable = new Crc32Table();

    private ZipCipher() { }

    /// <summary>
    /// Bit 1 is forced on: a low half of 0 gives temp 2, and (2*3)&gt;&gt;8 yields 0. The byte cast
    /// keeps bits 8 to 15 of the product.
    /// </summary>
    private byte NextKeyByte()
    {
        ushort temp = (ushort)((ushort)(keys[2] & 0xFFFF) | 2);
        return (byte)((temp * (temp ^ 1)) >> 8);
    }

    public static ZipCipher CreateFromPassword(string key)
    {
        ZipCipher cipher = new ZipCipher();
        if (key == null)
        {
            throw new StreamException(PdfNamedAction.DecryptString("", 14));
        }
        cipher.SetPassword(key);
        return cipher;
    }

    public static ZipCipher CreateFromStream(string key, StreamCopier2 entry)
    {
        System.IO.Stream stream = entry.InputStream;
        entry.EncryptionHeader = new byte[12];
        byte[] header = entry.EncryptionHeader;
        ZipCipher cipher = new ZipCipher();
        if (key == null)
        {
            throw new StreamException(PdfNamedAction.DecryptString("", 17));
        }
        cipher.SetPassword(key);
        StreamCopier2.ReadFully(stream, header);
        byte[] decoded = cipher.Encrypt(header, header.Length);
        // Byte 11 of the processed header is the check byte, and it must match the top byte of the
        // entry CRC.
        if (decoded[11] == (byte)((entry.Crc >> 24) & 255))
        {
            return cipher;
        }
        // Flag bit 3 means the CRC follows the data, so the check byte is matched against bits 8
        // to 15 of the DOS time instead.
        if ((entry.Flags & 8) == 8)
        {
            if (decoded[11] == (byte)((entry.DosTime >> 8) & 255))
            {
                return cipher;
            }
            throw new StreamException(PdfNamedAction.DecryptString("", 17));
        }
        throw new StreamException(PdfNamedAction.DecryptString("", 17));
    }

    #region Encrypt/Decrypt methods
    //Processes the first bytes of a byte array up to the desired length.
    //The passed byte array does not change, and the result returns as a new array.
    public byte[] Encrypt(byte[] data, int length)
    {
        if (data == null)
        {
            throw new AppException(PdfNamedAction.DecryptString("", 9), new ArgumentException(PdfNamedAction.DecryptString("", 9), PdfNamedAction.DecryptString("", 9)));
        }
        if (length > data.Length)
        {
            throw new AppException(PdfNamedAction.DecryptString("", 9), new ArgumentException(PdfNamedAction.DecryptString("", 9), PdfNamedAction.DecryptString("", 9)));
        }
        byte[] ret = new byte[length];
        for (int i = 0; i < length; i++)
        {
            // The keys advance on the output byte, while Decrypt advances on its input byte. So
            // each method undoes the other when both start from the same key state.
            byte value = (byte)(data[i] ^ NextKeyByte());
            UpdateKeys(value);
            ret[i] = value;
        }
        return ret;
    }

    public byte[] Decrypt(byte[] data, int length)
    {
        if (data == null)
        {
            throw new AppException(PdfNamedAction.DecryptString("", 3), new ArgumentException(PdfNamedAction.DecryptString("", 3), PdfNamedAction.DecryptString("", 3)));
        }
        if (length > data.Length)
        {
            throw new AppException(PdfNamedAction.DecryptString("", 3), new ArgumentException(PdfNamedAction.DecryptString("", 3), PdfNamedAction.DecryptString("", 3)));
        }
        byte[] ret = new byte[length];
        for (int i = 0; i < length; i++)
        {
            byte value = data[i];
            ret[i] = (byte)(data[i] ^ NextKeyByte());
            UpdateKeys(value);
        }
        return ret;
    }
    #endregion

    public void SetPassword(string key)
    {
        byte[] arr = PasswordEncoding.GetBytes(key);
        for (int i = 0; i < key.Length; i++)
        {
            UpdateKeys(arr[i]);
        }
    }

    #region Private code
    /// <summary>
    /// Each key feeds the next: keys[1] uses the new low byte of keys[0], and keys[2] uses the new
    /// top byte of keys[1], so the order of these steps matters.
    /// </summary>
    private void UpdateKeys(byte input)
    {
        keys[0] = (uint)crcTable.UpdateCrc((int)keys[0], input);
        keys[1] += (byte)keys[0];
        keys[1] = keys[1] * 0x8088405 + 1;
        keys[2] = (uint)crcTable.UpdateCrc((int)keys[2], (byte)(keys[1] >> 24));
    }
    #endregion
}
