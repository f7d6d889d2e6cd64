/*
 * Reads and writes the text held in a record's data buffer after a 5-byte header, as 8-bit or
 * 16-bit characters depending on the kind from GetKind. GetText widens stored characters to UTF-16
 * and decodes them, and SetText overwrites the existing character field in place without changing
 * its length.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Record holding a text as 8-bit or 16-bit characters.
/// </summary>
internal partial class TextRecord : BiffRecord
{
    #region .ctor

    public TextRecord(DataSourceSession session, ushort id, ushort size, byte[] data)
        : base(session, id, size, data)
    {
    }

    #endregion

    #region methods

    public string GetText()
    {
        int length = GetLength();
        if (length <= 0)
        {
            return string.Empty;
        }

        int width = GetKind();
        width++;
        // Each character gets at least two bytes, so 8-bit text can be decoded as UTF-16.
        byte[] bytes = new byte[length * Math.Max(width, 2)];
        if (width == 1)
        {
            // Each 8-bit byte becomes the low byte of a little-endian UTF-16 unit with a zero high
            // byte; for length 3, data bytes 5, 6 and 7 land at positions 0, 2 and 4.
            for (int i = 0; i < length; i++)
            {
                bytes[i * 2] = Data[5 + i];
            }
        }
        else
        {
            Array.Copy(Data, 5, bytes, 0, bytes.Length);
        }
        return Encoding.Unicode.GetString(bytes);
    }

    public unsafe void SetText(string value)
    {
        int length = GetLength();
        if (length <= 0)
        {
            return;
        }

        byte[] bytes = null;
        int kind = GetKind();
        switch (kind)
        {
            case 0:
                bytes = CellBinaryUtils.StringToBytes(value);
                // Shorter text is zero-padded to the full field and longer text is cut to length
                // bytes, so the stored length never changes.
                if (bytes.Length < length)
                {
                    byte[] padded = new byte[length];
                    Array.Copy(bytes, padded, bytes.Length);
                    Array.Copy(padded, 0, Data, sizeof(Header), padded.Length);
                    return;
                }
                Array.Copy(bytes, 0, Data, sizeof(Header), length);
                return;

            case 1:
                bytes = Encoding.Unicode.GetBytes(value);
                // Same padding rule in bytes: with length 4, "ab" gives 4 bytes that are padded to
                // 8.
                if (bytes.Length < length * 2)
                {
                    byte[] padded = new byte[length * 2];
                    Array.Copy(bytes, padded, bytes.Length);
                    Array.Copy(padded, 0, Data, sizeof(Header), padded.Length);
                    return;
                }
                Array.Copy(bytes, 0, Data, sizeof(Header), length * 2);
                return;

            default:
                return;
        }
    }

    #endregion

    /// <summary>
    /// Pack = 1 makes sizeof(Header) 5 bytes, the same offset GetText uses as a literal.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct Header
    {
        public ushort Count;
        public ushort Size;
        public byte Kind;
    }
}
