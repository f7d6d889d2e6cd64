/*
 * Masks the start of a byte sequence by XORing up to 32 bytes with the bytes of a GUID, and writes
 * the result to a stream. WriteMaskedHeader gets the GUID from GuidFactory using the source bytes.
 * It writes the masked prefix, then the unmasked rest, and returns the GUID string. XOR undoes
 * itself, so passing that string to the public ApplyGuidMask restores the prefix.
 */
using System;
using System.Globalization;
using System.IO;

internal class GuidMasker
{
    /// <summary>
    /// size of a encrypt key in bytes.
    /// </summary>
    private const int EncryptKeySizeInBytes = 32;

    private GuidMasker()
    {
    }

    internal static string WriteMaskedHeader(ByteSource source, Stream storage)
    {
        byte[] bytes = source.rxr();
        if (bytes == null)
        {
            throw new ArgumentNullException("");
        }

        // A source shorter than 32 bytes gives a key of its own length; for example, 20 bytes give
        // a 20-byte key.
        byte[] encryptKey = new byte[Math.Min(bytes.Length, EncryptKeySizeInBytes)];

        System.Array.Copy(bytes, encryptKey, encryptKey.Length);

        object[] args = new object[1];
        args[0] = bytes;
        Guid guid = GuidFactory.vde(args);

        ApplyGuidMask(encryptKey, guid);

        storage.Write(encryptKey, 0, encryptKey.Length);
        // The rest starts right after the key: a 50-byte source writes 18 more bytes from offset
        // 32, and one of 32 bytes or fewer writes none.
        storage.Write(bytes, encryptKey.Length, source.rxr().Length - encryptKey.Length);

        // Format "D" gives 32 hex digits grouped 8-4-4-4-12 with hyphens, and ToUpper makes the
        // letters uppercase.
        string integrityKey = guid.ToString("D", CultureInfo.InvariantCulture).ToUpper();

        return integrityKey;
    }

    internal static void ApplyGuidMask(byte[] dstEncryptKey, string integrityKey)
    {
        if (dstEncryptKey == null)
        {
            throw new ArgumentNullException("");
        }

        // The Guid constructor throws if the string does not parse as a GUID.
        Guid providedKeyGuid = new Guid(integrityKey);

        ApplyGuidMask(dstEncryptKey, providedKeyGuid);
    }

    private static void ApplyGuidMask(byte[] dstEncryptKey, Guid guidWordDocumentEncrytion)
    {
        int i = 0;
        byte[] guidBytes = ToByteArray(guidWordDocumentEncrytion);

        // Two reversed passes over the 16 GUID bytes cover up to 32 key bytes. In the first pass
        // key[0] gets guidBytes[15] and key[15] gets guidBytes[0]; the second pass starts key[16]
        // at guidBytes[15] again. Bytes beyond the key's length are never touched.
        for (int k = 0; k < 2; k++)
        {
            for (int j = guidBytes.Length - 1; j >= 0; j--)
            {
                if (i >= dstEncryptKey.Length)
                {
                    break;
                }
                dstEncryptKey[i++] ^= guidBytes[j];
            }
        }
    }

    /// <summary>
    /// Convert Guid to ByteArray with the first three groups in big-endian order.
    /// </summary>
    /// <param name="guid">Guid to convert.</param>
    /// <returns>Converted ByteArray.</returns>
    private static byte[] ToByteArray(Guid guid)
    {
        byte[] guidByteArray = guid.ToByteArray();
        // Guid.ToByteArray stores the first three groups little-endian, so reversing these 4, 2
        // and 2 bytes puts the array in the hex digit order of the string form.
        Array.Reverse(guidByteArray, 0, 4);
        Array.Reverse(guidByteArray, 4, 2);
        Array.Reverse(guidByteArray, 6, 2);
        return guidByteArray;
    }
}
