// Written from its callers (PageImageExporter.RenderDocument/CollectPageColRows, which hand the writer settings their
// font-subset writer WriteEmbeddedFont): the font writer callback of the PDF writer settings and the options it
// receives (the font, the glyphs used, the style, whether the font is embedded). The PDF canvas (PdfDocument, among the written files) draws
// text in LanvoDex's public PdfTrueTypeFont, which embeds its own font program, so it does not call the callback.
using System.Drawing;
using System.IO;

internal partial class PdfWriterSettings
{
    // Writes the font program of a font used in the document (its used glyphs) to the stream.
    internal delegate void FontWriterCallback(DocumentSource source, ExportOptions options, Stream stream);

    internal FontWriterCallback FontWriter;
}

// What the font writer is asked to write: the font's name, the glyphs the document uses, its style, embedded or not.
internal class ExportOptions
{
    private readonly string fontName;
    private readonly object[] glyphs;
    private readonly FontStyle style;
    private readonly bool embedded;

    internal ExportOptions(string fontName, object[] glyphs, FontStyle style, bool embedded)
    {
        this.fontName = fontName;
        this.glyphs = glyphs;
        this.style = style;
        this.embedded = embedded;
    }

    internal string GetFontName()
    {
        return fontName;
    }

    internal object[] GetGlyphs()
    {
        return glyphs;
    }

    internal FontStyle GetStyle()
    {
        return style;
    }

    internal bool IsEmbedded()
    {
        return embedded;
    }
}
