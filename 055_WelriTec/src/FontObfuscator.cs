/*
 * XORs the leading bytes of an embedded font with a pattern taken from a GUID and writes the
 * result to a stream. The GUID is made from the font bytes and returned as an upper-case string.
 * Because XOR is its own inverse, applying the same GUID to the same bytes again restores them.
 */
using System;
using WelriTec.Collections;

internal class FontObfuscator
{
    /// <summary>
    /// Upper bound on how many leading bytes are scrambled.
    /// </summary>
    private const int _obfuscatedLength = 32;

    private FontObfuscator()
    {
    }

    internal static string WriteSignature(EmbeddedFont key, System.IO.Stream output)
    {
        byte[] keyBytes = key.ReadAll();

        if (keyBytes == null)
            throw new ArgumentNullException(ColumnCollection.b("項", 4));

        // Only the first min(length, 32) bytes are scrambled; a 100-byte font gets 32 XORed bytes
        // followed by 68 unchanged ones.
        byte[] obfuscationKey = new byte[Math.Min(keyBytes.Length, _obfuscatedLength)];
        Array.Copy(keyBytes, obfuscationKey, obfuscationKey.Length);
        Guid guid = GuidHelper.CreateGuid(new object[] { keyBytes });
        ApplyGuidKey(obfuscationKey, guid);
        output.Write(obfuscationKey, 0, obfuscationKey.Length);
        output.Write(keyBytes, obfuscationKey.Length, key.ReadAll().Length - obfuscationKey.Length);

        return guid.ToString(ColumnCollection.b("頶", 4)).ToUpper();
    }

    internal static void ApplyGuidKey(byte[] data, string guid)
    {
        if (data == null)
            throw new ArgumentNullException(ColumnCollection.b("項", 4));

        Guid g = new Guid(guid);
        ApplyGuidKey(data, g);
    }

    private static void ApplyGuidKey(byte[] data, Guid guid)
    {
        int i = 0;
        byte[] g = GuidToIntegerArray(guid);

        for (int pass = 0; pass < 2; pass++)
        {
            // Each pass walks the 16 GUID bytes from last to first, so data[0] ^= g[15], data[15]
            // ^= g[0], and the second pass starts again with data[16] ^= g[15].
            for (int gi = g.Length - 1; gi >= 0 && i < data.Length; gi--)
            {
                data[i++] ^= g[gi];
            }
        }
    }

    private static byte[] GuidToIntegerArray(Guid guid)
    {
        // ToByteArray stores the first three GUID fields little-endian; reversing them puts every
        // byte in the order of the GUID's printed hex digits.
        byte[] g = guid.ToByteArray();
        Array.Reverse(g, 0, 4);
        Array.Reverse(g, 4, 2);
        Array.Reverse(g, 6, 2);
        return g;
    }
}
