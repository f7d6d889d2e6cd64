// 015 callers' names of a font's file entries: on NamePair2 (a font's names, kind and files) the file list Items is Files()
// (TextElement4), txn() (EexecFontWriter) and GetFragments() (ResourceLoader); on FileEntry the source is abju() (the 015 font
// tables GlyfTable/FontTable/CffTable/NameTable3, EexecFontWriter) and GetContent() (ResourceLoader); on the source (StreamSource)
// GetStream() is a new stream of its data (015's copy of the source, 015 StreamSource.cs: GetStream = OpenStream).
internal partial class FileEntry
{
    public ContentSource2 abju() { return Source; }

    public ContentSource2 GetContent() { return Source; }
}

internal partial class NamePair2
{
    public FileEntry[] Files() { return Items; }

    public FileEntry[] txn() { return Items; }

    public FileEntry[] GetFragments() { return Items; }
}

internal abstract partial class StreamSource
{
    public System.IO.Stream GetStream() { return OpenStream(); }
}
