/*
 * Loads four shared encoding tables once, in the static constructor, from an embedded resource,
 * and GetEncoding returns the same instance for an EncodingType on every call. Each parsed
 * EncodingRecord adds its glyph name to every table for which it carries a nonzero code.
 */
using LanvoDex.General.Render.PdfElement;

internal class StandardEncodings : EncodingTable
{
    private static readonly NamedActionSequence macRomanEncoding;
    private static readonly NamedActionPairWriter2 standardEncoding;
    private static readonly NamedActionTableBuilder winAnsiEncoding;
    private static readonly NamedActionPairWriter pdfDocEncoding;
    
    static StandardEncodings()
    {
        string resourceName = LanvoDex.Actions.PdfNamedAction.b("", 6);
        macRomanEncoding = new NamedActionSequence();
        standardEncoding = new NamedActionPairWriter2();
        winAnsiEncoding = new NamedActionTableBuilder();
        pdfDocEncoding = new NamedActionPairWriter();
        // A missing resource gives a null stream, which makes the StreamReader constructor throw,
        // so the type fails to initialize.
        using (System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
        {
            System.IO.StreamReader reader = new System.IO.StreamReader(stream);
            while (!reader.EndOfStream)
            {
                // Lines are read in pairs; the first of each pair is discarded and only the second
                // is parsed.
                reader.ReadLine();
                string line = reader.ReadLine();
                EncodingRecord record = new EncodingRecord(line);
                string name = record.Name();
                // Zero marks no code in that encoding. Codes are held as the decimal digits of an
                // octal value, so 101 becomes "101" and then 65.
                if (record.StandardCode() != 0)
                {
                    standardEncoding.AddMapping(ParseOctal(record.StandardCode().ToString()), name);
                }
                if (record.WinAnsiCode() != 0)
                {
                    winAnsiEncoding.AddMapping(ParseOctal(record.WinAnsiCode().ToString()), name);
                }
                if (record.MacRomanCode() != 0)
                {
                    macRomanEncoding.AddMapping(ParseOctal(record.MacRomanCode().ToString()), name);
                }
                if (record.PdfDocCode() != 0)
                {
                    pdfDocEncoding.AddMapping(ParseOctal(record.PdfDocCode().ToString()), name);
                }
            }
        }
    }

    public static EncodingTable GetEncoding(EncodingType type)
    {
        switch (type)
        {
            case EncodingType.StandardEncoding:
                return standardEncoding;

            case EncodingType.WinAnsiEncoding:
                return winAnsiEncoding;

            case EncodingType.PDFDocEncoding:
                return pdfDocEncoding;

            case EncodingType.MacRomanEncoding:
                return macRomanEncoding;

            // Any other EncodingType value throws NotSupportedException.
            default:
                throw new System.NotSupportedException();
        }
    }
}
