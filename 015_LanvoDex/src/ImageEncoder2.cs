/*
 * Acts as an image filter that leaves stream bytes as they are: Transform returns its input and
 * CreateFilter yields null. It only writes filter parameters, which are chosen from the
 * compression mode given at construction.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

class ImageEncoder2 : ImageFilter
{
    PdfImageCompressionCore compression;

    internal ImageEncoder2(PdfImageCompressionCore compression)
    {
        this.compression = compression;
    }
    internal override MemoryStream Transform(MemoryStream stream)
    {
        return stream;
    }
    internal override void Write(ContentWriter2 writer)
    {
        // After the base output, writes two entries between a pair of ᜁ calls: one carries the K
        // value from GetEncodingK and the other carries 173.
        int seed = 9;
        base.Write(writer);
        writer.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", seed));
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", seed), GetEncodingK());
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", seed), 173);
        writer.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", seed));
    }
    protected override FilterStream CreateFilter(Stream stream)
    {
        return null;
    }
    private int GetEncodingK()
    {
        // Ccitt4 gives -1 and Ccitt3 gives 0. Any other mode throws, so Write fails for that mode.
        switch (compression)
        {
            case PdfImageCompressionCore.Ccitt4:
                return -1;
            case PdfImageCompressionCore.Ccitt3:
                return 0;
        }
        throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 3));
    }
    protected override string GetFilterName()
    {
        return LanvoDex.Actions.PdfNamedAction.b("", 19);
    }
}
