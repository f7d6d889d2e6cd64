/*
 * Writes a page-level PDF object. Its dictionary carries several named entries: one formatted from
 * the font writer's name, a reference to a PageCanvas, an integer and the font's family name. The
 * canvas object is then written straight after it. The constructor builds the canvas from the same
 * context and font, so both objects describe one font.
 */
using LanvoDex.Actions;

internal class PageContentBlock : PdfObjectBase
{
    private EncodedFontWriter fontWriter;
    private PageCanvas canvas;

    internal PageContentBlock(DocumentContext2 context, EncodedFontWriter font)
        : base(context)
    {
        this.fontWriter = font;
        // The canvas is created here so that WriteDictionary can obtain its reference through
        // GetReference when writing the dictionary.
        this.canvas = new PageCanvas(context, font);
    }

    public override void Write(PdfWriter2 writer)
    {
        // The dictionary comes first because it only holds the canvas reference; the canvas body
        // is written as its own object afterwards.
        this.WriteDictionary(writer);
        this.canvas.Write(writer);
    }

    private void WriteDictionary(PdfWriter2 writer)
    {
        // Every DecodeString call in this method uses this one key.
        int num = 19;
        writer.BeginObject(this);
        writer.WriteSeparator();
        writer.WriteNamedText(PdfNamedAction.DecodeString("\u000c\u0003\u0000\u0002\u0012\u0012\a\r\u0006\u0001\b\u0004", num), "0");
        writer.WriteNamedText(PdfNamedAction.DecodeString("\u0006\b\u0005", num), "0");
        // The decoded string serves as a format pattern for string.Format, with the font writer's
        // Name as its only argument.
        writer.WriteNamedText(PdfNamedAction.DecodeString("\u000f\u0005\u000b\u0006\u0001", num), string.Format(PdfNamedAction.DecodeString("\n\r\u0000\u0000\"\r\r\u000b\f\n\u0006\u0015\u0015\u0001\u0017\u0014\u000e\u0005\u000b\u000f\u0002", num), this.fontWriter.Name));
        writer.WriteNamedText(PdfNamedAction.DecodeString("\u000f\u0005\u000b\u0006\u0001", num), "1");
        writer.WriteNamedText(PdfNamedAction.DecodeString("\u000b\u0005\u0002", num), this.canvas.GetReference());
        writer.WriteInteger(PdfNamedAction.DecodeString("\f\u0002", num), 1000);
        writer.WriteNamedText(PdfNamedAction.DecodeString("\r\n\u0005\v\u0002", num), this.fontWriter.GetFamilyName());
        writer.WriteAscii(PdfNamedAction.DecodeString("\u0017\u0007\u0014\u0001\r\u0011\u0019\u0003\u0003\u0012\f\u0015\u0004", num));
        writer.WriteSeparator();
        writer.WriteAscii(PdfNamedAction.DecodeString("\a\f", num));
        writer.WriteCarriageReturn();
        writer.WriteCarriageReturn();
        writer.EndObject();
    }
}
