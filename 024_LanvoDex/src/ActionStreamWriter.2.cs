/*
 * Holds a byte array with a width and height and writes it as a stream: WriteContent writes the
 * bytes and then calls the base stream writer, while WriteActionEntries writes name and number
 * entries that include the stored width and height.
 */
using LanvoDex.Actions;

internal class ActionStreamWriter : PdfWriterElement
{
    private byte[] data;
    private int width;
    private int height;

    internal ActionStreamWriter(ParentContext parent, byte[] data, int width, int height) : base(parent)
    {
        this.data = data;
        this.width = width;
        this.height = height;
    }

    public override void WriteContent(PdfWriter writer)
    {
        // The whole array is written from offset 0, so a null array throws here.
        WriteStreamData(data, 0, data.Length);
        // Runs after the bytes above are passed in, so the base writer sees the full data.
        base.WriteStreamData(writer);
    }

    internal override void WriteActionEntries(PdfWriter writer)
    {
        // Every entry name and name value below is decoded with this one key.
        int key = 5;
        writer.WriteName(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
        writer.WriteName(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
        // Width and height are written exactly as passed to the constructor, with no range check.
        writer.WriteNumber(PdfNamedAction.DecodeString("", key), width);
        writer.WriteNumber(PdfNamedAction.DecodeString("", key), height);
        writer.WriteName(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
        writer.WriteNumber(PdfNamedAction.DecodeString("", key), 8);
    }
}
