/*
 * Names chroma sample positions; numbering starts at 1, so default(YCbCrPosition) matches no
 * member.
 */
namespace Spire.PdfViewer.Decode.Tiff.Classic
{
    internal enum YCbCrPosition
    {
        CENTERED = 1,
        COSITED = 2,
    }
}
