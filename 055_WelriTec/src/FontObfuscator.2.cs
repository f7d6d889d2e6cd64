/*
 * XOR-masks the first bytes of font data with a GUID key and reverses the masking. When writing,
 * the key is derived from the font data through GuidGenerator; the masked first 32 bytes (or
 * fewer) are written, then the rest of the data unchanged, and the key is returned as uppercase
 * text. ApplyKey parses such text back into a Guid and XORs the given buffer in place, which
 * restores it because XOR with the same bytes cancels out.
 */
using System;
using System.IO;

internal class FontObfuscator
{
    /// <summary>
    /// Two passes over the 16 key bytes, so at most 32 bytes are ever masked, in ApplyKey as well.
    /// </summary>
    private const int ObfuscatedLength = 32;

    private FontObfuscator() {}

    internal static string ObfuscateFont(EmbeddedFontEntry font, System.IO.Stream output)
    {
        int stringKey = 9;
        byte[] data = font.GetData();
        if (data == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.DecodeString("", stringKey));
        // Data shorter than 32 bytes is masked whole; with 20 bytes, all 20 are masked and nothing
        // is written after them.
        byte[] header = new byte[Math.Min(data.Length, ObfuscatedLength)];
        Array.Copy(data, 0, header, 0, header.Length);
        object[] seed = {
            data
            };
        System.Guid key = GuidGenerator.Create(seed);
        XorWithKey(header, key);
        output.Write(header, 0, header.Length);
        output.Write(data, header.Length, font.GetData().Length - header.Length);
        return key.ToString(WelriTec.BookmarkStart.DecodeString("", stringKey)).ToUpper();
    }

    internal static void ApplyKey(byte[] data, string key)
    {
        int stringKey = 8;
        if (data == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.DecodeString("", stringKey));
        }
        // A key that is not valid GUID text makes the Guid constructor throw a FormatException.
        Guid guid = new Guid(key);
        XorWithKey(data, guid);
    }

    /// <summary>
    /// Key bytes are used last to first: data byte 0 takes key byte 15, byte 15 takes key byte 0,
    /// and byte 16 starts again at key byte 15; the loop stops early when the data runs out.
    /// </summary>
    private static void XorWithKey(byte[] data, System.Guid key)
    {
        int index = 0;
        byte[] keyBytes = GetKeyBytes(key);
        for (int pass = 0; pass < 2; pass++)
        {
            for (int i = keyBytes.Length - 1; i >= 0 && index < data.Length; i--)
            {
                data[index++] ^= keyBytes[i];
            }
        }
    }

    /// <summary>
    /// ToByteArray stores the first three GUID fields little-endian, and reversing them puts the
    /// bytes in the order the GUID's text shows; text starting 00112233-4455-6677 gives bytes 00 11
    /// 22 33 44 55 66 77.
    /// </summary>
    private static byte[] GetKeyBytes(System.Guid key)
    {
        byte[] bytes = key.ToByteArray();
        Array.Reverse(bytes, 0, 4);
        Array.Reverse(bytes, 4, 2);
        Array.Reverse(bytes, 6, 2);
        return bytes;
    }
}
