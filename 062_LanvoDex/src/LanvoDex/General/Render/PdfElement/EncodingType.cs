/*
 * Lists the text encodings a PDF font may declare; members take implicit values 0 to 12, with None
 * last.
 */
namespace LanvoDex.General.Render.PdfElement
{
    internal enum EncodingType
    {
        StandardEncoding,
        MacRomanEncoding,
        WinAnsiEncoding,
        PDFDocEncoding,
        MacExpertEncoding,
        MacOsRomanEncoding,
        BigEndianEncoding,
        BigEndianEncodingWoBOM,
        DifferencesEncoding,
        CMapEncoding,
        SymbolEncoding,
        ZapfDingbatsEncoding,
        None


    }
}
