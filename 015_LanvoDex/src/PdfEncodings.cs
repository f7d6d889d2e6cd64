/// <summary>
/// Builds four shared encoding tables once, in the static constructor, from an embedded resource.
/// Each line of the resource gives a glyph name and its codes in the standard, WinAnsi, MacRoman
/// and PDFDoc encodings. GetEncoding then hands out these tables by encoding type.
/// </summary>
internal class PdfEncodings : EncodingTable
{
    private static readonly NamedActionPairs macRomanEncoding;

    private static readonly NamedActionPairTest standardEncoding;

    private static readonly NamedActionTable winAnsiEncoding;

    private static readonly NamedActionBatch2 pdfDocEncoding;

    static PdfEncodings()
    {
        string resourceName = LanvoDex.Actions.PdfNamedAction.b("", 14);
        macRomanEncoding = new NamedActionPairs();
        standardEncoding = new NamedActionPairTest();
        winAnsiEncoding = new NamedActionTable();
        pdfDocEncoding = new NamedActionBatch2();
        // If no resource has this name, the stream is null and the StreamReader constructor
        // throws, so the type fails to initialize.
        using (System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
        {
            System.IO.StreamReader streamReader = new System.IO.StreamReader(stream);
            while (!streamReader.EndOfStream)
            {
                // The resource is read in pairs of lines: the first line of each pair is discarded
                // and the second is parsed into a PageDestination.
                streamReader.ReadLine();
                string line = streamReader.ReadLine();
                PageDestination entry = new PageDestination(line);
                string name = entry.Name();
                // A zero field means the glyph has no code in that encoding. A nonzero value is
                // written out as decimal digits and reread as octal, so a stored 101 gives code
                // 65.
                if (entry.Left() != 0)
                {
                    int standardValue = entry.Left();
                    int standardCode = ParseOctal(standardValue.ToString());
                    standardEncoding.AddMapping(standardCode, name);
                }
                if (entry.Zoom() != 0)
                {
                    int winAnsiValue = entry.Zoom();
                    int winAnsiCode = ParseOctal(winAnsiValue.ToString());
                    winAnsiEncoding.AddMapping(winAnsiCode, name);
                }
                if (entry.Top() != 0)
                {
                    int macRomanValue = entry.Top();
                    int macRomanCode = ParseOctal(macRomanValue.ToString());
                    macRomanEncoding.AddMapping(macRomanCode, name);
                }
                if (entry.Rotation() != 0)
                {
                    int pdfDocValue = entry.Rotation();
                    int pdfDocCode = ParseOctal(pdfDocValue.ToString());
                    pdfDocEncoding.AddMapping(pdfDocCode, name);
                }
            }
        }
    }

    /// <summary>
    /// Every caller receives the same static instance, so mappings added through one caller are
    /// seen by all callers. Any other encoding type throws NotSupportedException.
    /// </summary>
    public static EncodingTable GetEncoding(LanvoDex.General.Render.PdfElement.EncodingType encodingType)
    {
        switch (encodingType)
        {
            case LanvoDex.General.Render.PdfElement.EncodingType.StandardEncoding:
                return standardEncoding;
            case LanvoDex.General.Render.PdfElement.EncodingType.MacRomanEncoding:
                return macRomanEncoding;
            case LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding:
                return winAnsiEncoding;
            case LanvoDex.General.Render.PdfElement.EncodingType.PDFDocEncoding:
                return pdfDocEncoding;
            default:
                throw new System.NotSupportedException();
        }
    }

    public PdfEncodings()
    {
    }
}
