// 015 names of the font data source (015 ContentSource2 = 062 StreamSource, RenamedTypes.A.cs): the read position the CFF table sets,
// and the font tables' scrambled names __nd4735...() = OpenStream (015 NameTable3, EexecFontWriter) and __n4e07...() = Clone (015 CffTable).
internal abstract partial class StreamSource
{
    private long position;

    public long Position
    {
        get { return position; }
        set { position = value; }
    }

    public System.IO.Stream __nd4735e3a265e16eee03f5971() { return OpenStream(); }

    public object __n4e07408562bedb8b60ce05c1() { return Clone(); }
}
