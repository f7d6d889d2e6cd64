/*
 * Serializes a value provider into memory and XORs its first 32 bytes in place with a key parsed
 * from the name's file part as a Guid. It then writes the result into a new Attachment under that
 * name.
 */
using System;
using System.IO;

internal class DocumentExporter
{
    public static Attachment Export(ValueProvider provider, string name)
    {
        byte[] data;
        using (MemoryStream stream = new MemoryStream())
        {
            provider.Serialize(stream);
            data = CommonHelpers.ReadStreamToBytes(stream);
        }

        return CreateAttachment(data, name);
    }

    private static Attachment CreateAttachment(byte[] data, string name)
    {
        byte[] content = Obfuscate(data, name);
        Attachment attachment = new Attachment(name, "DotNetBar");
        attachment.GetStream().Write(content, 0, content.Length);
        return attachment;
    }

    private static byte[] Obfuscate(byte[] data, string name)
    {
        byte[] key = GetKey(name);
        for (int index = 0; index < 32; index++)
        {
            // Key bytes run from the end backwards and wrap around: with a 16-byte key, index 0
            // uses key[15] and index 17 uses key[14].
            int keyIndex = key.Length - index % key.Length - 1;
            data[index] ^= key[keyIndex];
        }

        return data;
    }

    private static byte[] GetKey(string path)
    {
        string fileName = Path.GetFileNameWithoutExtension(path);
        return CommonHelpers.GuidToBytes(new Guid(fileName));
    }
}
