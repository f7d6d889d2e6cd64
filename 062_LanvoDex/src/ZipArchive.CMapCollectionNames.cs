// 015 CMap's names for the zip archive of predefined CMaps (CMapCollection = ZipArchive).
using System.Collections.Generic;
using System.IO;

internal partial class ZipArchive
{
    public void Load(Stream stream, bool option)
    {
        ReadFrom(stream, option);
    }

    internal Dictionary<string, ZipEntry> GetFiles()
    {
        return EntryMap();
    }
}
