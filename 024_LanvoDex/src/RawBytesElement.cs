/*
 * Wraps a byte buffer with a width and height as a PDF element: WriteRawBytes hands the whole
 * buffer to ndl before the base ndl runs with the writer, and WriteNamedActions emits six writer
 * entries, three of them numeric (width, height, 8).
 */
using LanvoDex.Actions;

internal class RawBytesElement : PdfElement
{
    private byte[] data;
    private int width;
    private int height;

    internal RawBytesElement(PdfObject owner, byte[] data, int width, int height) :
        base(owner)
    {
        this.data = data;
        this.width = width;
        this.height = height;
    }

    public override void WriteRawBytes(PdfWriter writer)
    {
        // Covers the buffer from offset 0 to its full length, so a null buffer throws here.
        this.ndl(this.data, 0, this.data.Length);
        base.ndl(writer);
    }

    internal override void WriteNamedActions(PdfWriter writer)
    {
        int stringKey = 3;
        writer.aahw(PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey));
        writer.aahw(PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey));
        writer.aahv(PdfNamedAction.b("", stringKey), this.width);
        writer.aahv(PdfNamedAction.b("", stringKey), this.height);
        writer.aahw(PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey));
        writer.aahv(PdfNamedAction.b("", stringKey), 8);
    }
}
