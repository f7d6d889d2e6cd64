using System.IO; 
using System;
/// <summary>
/// Renders shape elements onto a canvas.
/// </summary>
internal class ShapeRenderer : RenderBase
{
    /// <summary>
    /// Canvas passed to the constructor; every render overload draws by calling methods on this one
    /// instance.
    /// </summary>
    private CanvasPoint canvas;
    /// <summary>
    /// Creates a renderer that draws onto the given canvas.
    /// </summary>
    /// <param name="canvas"></param>
    public ShapeRenderer(CanvasPoint canvas)
    {
        this.canvas = canvas;
    }
    /// <summary>
    /// Renders a vector.
    /// </summary>
    /// <param name="vector"></param>
    public void __n5feceb66ffc86f38d952786c(Vector2 vector)
    {
        // Vector rendering makes two canvas calls in order: first the same argument-free call that
        // rendering an empty element makes, then the two-argument call with the vector's X and Y
        // cast to float.
        this.canvas.__n9400f1b21cb527d7fa3d3eab();
        this.canvas.__n7902699be42c8a8e46fbbb45((float)vector.X(), (float)vector.Y());
    }
    /// <summary>
    /// Renders a line segment.
    /// </summary>
    /// <param name="segment"></param>
    public void __n5feceb66ffc86f38d952786c(LineSegment segment)
    {
        // The segment's two values are narrowed to float before being passed to the canvas.
        this.canvas.__n2c624232cdd221771294dfbb((float)segment.asys(), (float)segment.asyu());
    }
    /// <summary>
    /// Renders a component glyph.
    /// </summary>
    /// <param name="glyph"></param>
    public void __n5feceb66ffc86f38d952786c(ComponentGlyph glyph)
    {
        // This uses the same canvas method as vector rendering, but its six-argument overload,
        // with every glyph value cast to float.
        this.canvas.__n7902699be42c8a8e46fbbb45((float)glyph.uhd(), (float)glyph.uhf(), (float)glyph.uhh(), (float)glyph.uhe(), (float)glyph.uhj(), (float)glyph.uhk());
    }
    /// <summary>
    /// Renders an empty element.
    /// </summary>
    public void __n5feceb66ffc86f38d952786c()
    {
        // This is the same argument-free call that begins vector rendering; no coordinates are
        // passed.
        this.canvas.__n9400f1b21cb527d7fa3d3eab();
    }
}
/// <summary>
/// Glyph name tables for the standard text encodings.
/// </summary>
internal class GlyphEncodingTables : ActionRegistryBase
{
    /// <summary>
    /// These four maps are created and filled once by the static constructor, and GetEncodingMap
    /// hands out these shared instances rather than copies.
    /// </summary>
    private static readonly DefaultNamedActions macRomanMap;
    private static readonly StandardEncodingMap standardMap;
    private static readonly NamedActionRegistrar winAnsiMap;
    private static readonly PdfDocEncodingMap pdfDocMap;
    static GlyphEncodingTables()
    {
        EncodingEntry entry;
        string glyphName;
        string resourceName = LanvoDex.Actions.PdfNamedAction.b("", 19);
        macRomanMap = new DefaultNamedActions();
        standardMap = new StandardEncodingMap();
        winAnsiMap = new NamedActionRegistrar();
        pdfDocMap = new PdfDocEncodingMap();
        // The encoding data is read from a resource embedded in this assembly; the finally block
        // disposes the stream only when the resource was found.
        Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
        try
        {
            StreamReader reader = new StreamReader(stream);
            while (!reader.EndOfStream)
            {
                // Each loop pass discards one line and parses the next, so the resource is
                // consumed two lines at a time and only the second of each pair becomes an entry.
                reader.ReadLine();
                string line = reader.ReadLine();
                entry = new EncodingEntry(line);
                glyphName = entry.aeiz();
                // A zero code is treated as absent, so the glyph is added only to the maps for
                // encodings where it has a non-zero code.
                if (entry.aejb() != 0)
                {
                    // The code is turned into a string and run through tnz to produce the integer
                    // key stored against the glyph name.
                    int standardCode = ActionRegistryBase.tnz(entry.aejb().ToString());
                    standardMap.toa(standardCode, glyphName);
                }
                if (entry.aejd() != 0)
                {
                    int winAnsiCode = ActionRegistryBase.tnz(entry.aejd().ToString());
                    winAnsiMap.toa(winAnsiCode, glyphName);
                }
                if (entry.aeja() != 0)
                {
                    int macRomanCode = ActionRegistryBase.tnz(entry.aeja().ToString());
                    macRomanMap.toa(macRomanCode, glyphName);
                }
                if (entry.aejf() != 0)
                {
                    int pdfDocCode = ActionRegistryBase.tnz(entry.aejf().ToString());
                    pdfDocMap.toa(pdfDocCode, glyphName);
                }
            }
        }
        finally
        {
            if (stream != null)
            {
                ((IDisposable)stream).Dispose();
            }
        }
    }
    /// <summary>
    /// Gets the glyph table for the given encoding.
    /// </summary>
    /// <param name="encodingType">encoding type</param>
    /// <returns>glyph table</returns>
    public static ActionRegistryBase GetEncodingMap(LanvoDex.General.Render.PdfElement.EncodingType encodingType)
    {
        switch (encodingType)
        {
            case LanvoDex.General.Render.PdfElement.EncodingType.StandardEncoding:
                return standardMap;
            case LanvoDex.General.Render.PdfElement.EncodingType.MacRomanEncoding:
                return macRomanMap;
            case LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding:
                return winAnsiMap;
            case LanvoDex.General.Render.PdfElement.EncodingType.PDFDocEncoding:
                return pdfDocMap;
        }
        // Any encoding value other than the four handled above throws NotSupportedException
        // instead of returning a map.
        throw new System.NotSupportedException();
    }
}
