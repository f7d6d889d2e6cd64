/// <summary>
/// Reads named entries from the archive embedded as manifest resource RenvoNex.Resources.unicode.
/// OpenResourceStream parses the whole archive under the "unicode" key on each call, finds the
/// entry by name and returns its stream, or null when no entry matches. ReadResourceBytes reads
/// that stream's full length into an array and closes it when done.
/// </summary>
internal static class UnicodeResources
{
    public const string UnicodeKey = "unicode";
    public const string FirstTableId = "01";
    public const string SecondTableId = "02";
    public const string ResourcePath = "RenvoNex.Resources.unicode";

    public static System.IO.Stream OpenResourceStream(string A_0)
    {
        StreamArchive.ArchiveEntry v7 = null;
        using (System.IO.Stream inputStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("RenvoNex.Resources.unicode"))
        {
            v7 = StreamArchive.ReadArchive(inputStream, "unicode").FindEntry(A_0);
        }
        if (v7 == null)
            return null;
        return v7.Stream;
    }

    public static byte[] ReadResourceBytes(string A_0)
    {
        System.IO.Stream stream = UnicodeResources.OpenResourceStream(A_0);
        using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream))
        {
            return binaryReader.ReadBytes((int) stream.Length);
        }
    }
}
