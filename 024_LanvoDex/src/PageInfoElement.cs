/// <summary>
/// Emits a PDF object for a styled font. Render first writes a dictionary between aczq and aczr,
/// then lets a ContentBuilder, created with the same document and font, write its own output. The
/// dictionary mixes fixed entries with values from the font and from the builder's eof().
/// </summary>
internal class PageInfoElement : PdfElement
{
    private StyledFont font;
    private ContentBuilder content;

    internal PageInfoElement(PdfDocument document, StyledFont font)
        : base(document)
    {
        this.font = font;
        this.content = new ContentBuilder(document, font);
    }

    public override void Render(PdfWriter writer)
    {
        this.WriteDictionary(writer);
        this.content.__n4523540f1504cd17100c4835(writer);
    }

    private void WriteDictionary(PdfWriter writer)
    {
        string key = "\u0012";
        // aczq and aczr open and close this element's object, and every entry must stay between
        // them.
        writer.aczq(this);
        writer.vus();
        writer.vuo(key, "\r");
        writer.vuo(key, "\a");
        // The entries take the font's hxr and __n4523540f1504cd17100c4835 values and the builder's
        // eof(), all written under the same key as the fixed ones.
        writer.vuo(key, string.Format("{0}", this.font.hxr()));
        writer.vuo(key, "<");
        writer.vuo(key, this.content.eof());
        writer.vun(key, 1000);
        writer.vuo(key, this.font.__n4523540f1504cd17100c4835());
        writer.vuq(key);
        // A second vus/vut pair nests inside the first, and the two vut calls close the inner pair
        // and then the outer one, so they must match the vus calls.
        writer.vus();
        writer.vuq(key);
        writer.vut();
        writer.vut();
        writer.aczr();
    }
}
