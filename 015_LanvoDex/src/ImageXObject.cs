/// <summary>
/// Writes a PDF image object. WriteHeader emits the dictionary entries taken from the page's
/// values, and WriteBody then, when page.ᜁ() is true, fills the data stream from the page and
/// writes the mask stream followed by the data stream. The data stream is created in the
/// constructor and the mask stream in WriteHeader, each only when page.ᜁ() is true, so the header
/// has to be written before either stream.
/// </summary>
internal class ImageXObject : sprᴝ {
    private sprἋ maskStream;
    private PageInfo page;
    private sprἋ dataStream;
    internal ImageXObject(PdfDocument document, PageInfo page) : base(document) {
        this.page = page;
        if (page.ᜁ()) {
            dataStream = new sprἋ(document, true);
        }
    }
    public override void WriteBody(ContentWriter writer) {
        WriteHeader(writer);
        if (!page.ᜁ()) {
            return;
        }
        ImageObject image = (object)page as ImageObject;
        if (image != null) {
            image.tif = writer.qlo;
        }
        page.ᜀ(dataStream.ᜈ());
        ((sprᴝ)maskStream).WriteBody(writer);
        // The page has just written into this stream, so it is rewound so that its body is written
        // from the start.
        dataStream.ᜈ().Position = 0L;
        ((sprᴝ)dataStream).WriteBody(writer);
    }
    private void WriteHeader(ContentWriter writer) {
        ushort value;
        int key = 3;
        writer.ᜀ((sprᴝ)this);
        writer.ᜉ();
        writer.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        writer.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", key), string.Format(LanvoDex.Actions.PdfNamedAction.b("", key), page.ᜋ()));
        value = page.ilt.ᜄ().llm;
        // Integer division happens before squaring. For example, a value of 130 gives 2 * 2 = 4,
        // and any value below 65 gives 0.
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), value / 65 * (value / 65));
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), page.ᜊ());
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), page.ᜇ());
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), page.ᜈ());
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), page.ᜏ());
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), page.ᜎ());
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), page.ᜍ());
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), (int)value);
        if (page.ᜁ()) {
            maskStream = new sprἋ(iks);
            maskStream.ᜀ((byte)128);
            writer.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", key), maskStream.ᜑ());
            writer.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", key), dataStream.ᜑ());
        }
        writer.ᜈ();
        writer.ᜂ();
    }
}
