// 015/062 names of the font data source (015 ContentSource2 = 062 StreamSource, RenamedTypes.Front.cs): the read position the CFF table
// sets; BaseStream(), the source's own stream opened once, which the name tables (062 NameTable4, 015 NameTable3 as __nd4735...())
// seek and read in place and EexecFontWriter copies; OwnsStream, the readers' test before closing the stream OpenStream gave them
// (every source here opens a new stream per call, so the reader owns and closes it); __n4e07...() = Clone (015 CffTable);
// ᜀ() = OpenStream (062 GlyphRun copies the embedded font file's stream; its twin 015 TextElement4 calls OpenStream).
internal abstract partial class StreamSource
{
    private long position;

    private System.IO.Stream baseStream;

    public long Position
    {
        get { return position; }
        set { position = value; }
    }

    public virtual bool OwnsStream
    {
        get { return true; }
    }

    public System.IO.Stream BaseStream()
    {
        if (baseStream == null)
        {
            baseStream = OpenStream();
        }
        return baseStream;
    }

    public System.IO.Stream __nd4735e3a265e16eee03f5971() { return BaseStream(); }

    public object __n4e07408562bedb8b60ce05c1() { return Clone(); }

    public System.IO.Stream ᜀ() { return OpenStream(); }
}
