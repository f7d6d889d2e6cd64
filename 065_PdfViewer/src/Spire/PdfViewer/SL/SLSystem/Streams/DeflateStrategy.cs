/*
 * Lists deflate compression strategies; Default, value 0, is what an uninitialized field holds.
 */
namespace Spire.PdfViewer.SL.SLSystem.Streams
{
    internal enum DeflateStrategy
    {
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }
}
