/*
 * Reads named entries from an archive embedded as a manifest resource in the executing assembly.
 * OpenResource parses that resource with the "unicode" keyword, looks the entry up and returns its
 * stream. ReadResourceBytes calls OpenResource and returns the whole stream as a byte array.
 */
using System.IO;
using System.Reflection;

internal static class UnicodeResources
{
    public const string UnicodeKeyword = "unicode";
    public const string Version1Code = "01";
    public const string Version2Code = "02";
    public const string ResourceName = "RenvoNex.Resources.unicode";
    public static System.IO.Stream OpenResource(string entryName)
    {
        StreamArchive.ArchiveEntry entry = null;
        using (System.IO.Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourceName))
        {
            StreamArchive.Archive archive = StreamArchive.ReadArchive(resourceStream, UnicodeKeyword);
            entry = archive.FindEntry(entryName);
        }
        // When FindEntry gives back null, the caller receives null instead of a stream.
        if (entry == null)
            return null;
        else
            return entry.GetEntryStream();
    }
    public static byte[] ReadResourceBytes(string entryName)
    {
        System.IO.Stream stream = OpenResource(entryName);
        BinaryReader reader = new BinaryReader(stream);
        using (reader)
        {
            // Reads as many bytes as the stream reports for its length, cast to int. Disposing the
            // reader also closes the stream.
            return reader.ReadBytes((int)stream.Length);
        }
    }
}
