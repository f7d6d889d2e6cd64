/*
 * Copies the data into memory, XORs its first bytes in place with a key from the document ID's
 * GUID file name, and wraps the result in an archive builder.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security;

internal class XorCipher
{
    public static ZipArchiveBuilder LoadEncrypted(FontWriter data, string documentID)
    {
        byte[] arrayDecrytpData;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            data.__ne7f6c011776e8db7cd330b54(memoryStream);
            arrayDecrytpData = GeneralUtils.ReadStreamToBytes(memoryStream);
        }
        return CreateArchive(arrayDecrytpData, documentID);
    }
    private static ZipArchiveBuilder CreateArchive(byte[] dataStream, string documentID)
    {
        byte[] bytedecrypt = Decrypt(dataStream, documentID);
        ZipArchiveBuilder returnStream = new ZipArchiveBuilder(documentID, "");
        returnStream.Buffer.Write(bytedecrypt, 0, bytedecrypt.Length);
        return returnStream;
    }
    private static byte[] Decrypt(byte[] data, string documentID)
    {
        byte[] dGuid = GetKey(documentID);
        // Only the first 32 bytes change, or fewer for shorter data.
        int count = Math.Min(32, data.Length);
        for (int index = 0; index < count; index++)
        {
            // Reads the key backwards: with a 16-byte key, byte 0 uses key[15], byte 15 uses
            // key[0], and byte 16 wraps to key[15].
            int applyAsciiHex = dGuid.Length - (index % dGuid.Length) - 1;
            data[index] ^= dGuid[applyAsciiHex];
        }
        return data;
    }
    private static byte[] GetKey(string documentID)
    {
        // The file name without extension must parse as a Guid, or the Guid constructor throws.
        string guidString = Path.GetFileNameWithoutExtension(documentID);
        return GeneralUtils.GuidToBytes(new Guid(guidString));
    }
}
