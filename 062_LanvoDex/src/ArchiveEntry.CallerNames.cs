// The part accessors of ArchiveEntry (015) under the names the package readers call them by: ResourceContainerBase
// (GetPath/GetContentType/GetDestinations/GetStream) and XmlFormDocument's flat package form (alxz = part name,
// alyb = content type, as the entry is built from (path, contentType); alyc = the part's content stream).
using System.IO;

internal partial class ArchiveEntry
{
    public string GetPath() { return SourcePath(); }
    public string GetContentType() { return EntryName(); }
    public NamedDestinationCollection GetDestinations() { return Destinations(); }
    public Stream GetStream() { return ContentStream(); }
    public string alxz() { return SourcePath(); }
    public string alyb() { return EntryName(); }
    public Stream alyc() { return ContentStream(); }
}
