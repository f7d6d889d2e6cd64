// The PDF stream filters the writer settings map compressions onto (062 PdfWriterSettings, 024 PdfWriterOptions, 015 Logger /
// 024 PdfStreamFilter Create(filter), lPdfPath, image writers' CCITT checks); names are the standard filter names of the PDF format.
namespace LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering
{
    internal enum PdfFilterType
    {
        None,
        ASCIIHexDecode,
        ASCII85Decode,
        LZWDecode,
        FlateDecode,
        RunLengthDecode,
        CCITTFaxDecode,
        JBIG2Decode,
        DCTDecode
    }
}
