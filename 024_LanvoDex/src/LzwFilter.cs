/*
 * Pairs the name from PdfNamedAction.b with an RleEncodingStream encoder.
 */
using System.IO;

internal class LzwFilter : PdfStreamFilter
{
    protected override ForwardingStream CreateEncoder(Stream stream)
    {
        return new RleEncodingStream(stream);
    }

    protected override string FilterName()
    {
        return LanvoDex.Actions.PdfNamedAction.b("", 9);
    }
}
