using System.IO;

internal class LzwFilter : PdfStreamFilter
{
    protected override ForwardingStream __n5feceb66ffc86f38d952786c(Stream stream)
    {
        return new RleEncodingStream(stream);
    }

    protected override string __n5feceb66ffc86f38d952786c()
    {
        return LanvoDex.Actions.PdfNamedAction.b("", 9);
    }
}
