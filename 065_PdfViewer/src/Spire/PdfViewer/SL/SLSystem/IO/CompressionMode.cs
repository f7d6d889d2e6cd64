/*
 * Selects stream direction; Decompress is 0, so it is the default value.
 */
namespace Spire.PdfViewer.SL.SLSystem.IO
{
    public enum CompressionMode
    {
        Decompress = 0,
        Compress = 1,
    }
}
