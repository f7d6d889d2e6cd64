using System;
using System.IO;
using System.Reflection;
using System.Resources;

internal static class EmailResourceLoader
{
    public const String UnicodeResourceKey = "unicode";
    public const String ResourceCode = "03";
    public const String UnicodeResourceName = "RenvoNex.Resources.unicode";

    public static Stream OpenResource(String entryName)
    {
        StreamArchive.ArchiveEntry entry = null;
        using (Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(UnicodeResourceName))
        {
            // The archive is read with the UnicodeResourceKey, and the entry lookup has to finish
            // before the using block disposes the resource stream.
            StreamArchive.Archive archive = StreamArchive.ReadArchive(resourceStream, UnicodeResourceKey);
            entry = archive.FindEntry(entryName);
        }
        // An unknown entry name returns null instead of throwing.
        if (entry == null)
        {
            return null;
        }
        return entry.GetEntryStream();
    }

    public static byte[] ReadResourceBytes(String entryName)
    {
        Stream stream = OpenResource(entryName);
        // Disposing the reader also closes the entry stream.
        using (BinaryReader reader = new BinaryReader(stream))
        {
            byte[] data = reader.ReadBytes((int)stream.Length);
            return data;
        }
    }
}
