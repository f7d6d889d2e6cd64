using System;
using System.IO;

internal class EncryptedStreamFactory
{
    public static EmbeddedFile2 Create(LookupBase source, string fileName)
    {
        // The source is loaded into a temporary memory stream. The finally block disposes that
        // stream even when Load or the byte read throws.
        byte[] data;
        MemoryStream memoryStream = new MemoryStream();
        try
        {
            source.Load(memoryStream);
            data = Utilities.ReadAllStreamBytes(memoryStream);
        }
        finally
        {
            if (memoryStream != null)
            {
                memoryStream.Dispose();
            }
        }
        // Decoding happens only after the memory stream has been released.
        return CreateFile(data, fileName);
    }
    private static EmbeddedFile2 CreateFile(byte[] data, string fileName)
    {
        byte[] array = Decode(data, fileName);
        // The decoded bytes become the new file's content. The second constructor argument comes
        // from DecryptString.
        EmbeddedFile2 file = new EmbeddedFile2(fileName, LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
        file.Content().Write(array, 0, array.Length);
        return file;
    }
    private static byte[] Decode(byte[] data, string fileName)
    {
        byte[] bytes = GetKey(fileName);
        // XORs the first 32 bytes in place and reads the key from its last byte backwards. With a
        // 16-byte key, i=0 uses index 15, i=15 uses 0 and i=16 uses 15 again. Data shorter than 32
        // bytes throws IndexOutOfRangeException.
        for (int i = 0; i < 32; i++)
        {
            int num = bytes.Length - i % bytes.Length - 1;
            data[i] ^= bytes[num];
        }
        return data;
    }
    private static byte[] GetKey(string fileName)
    {
        // The file name without its extension must parse as a Guid, or new Guid throws
        // FormatException.
        string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
        return Utilities.GuidToBytes(new Guid(fileNameWithoutExtension));
    }
}
