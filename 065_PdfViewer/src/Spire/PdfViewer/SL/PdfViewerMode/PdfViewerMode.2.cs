/*
 * Lists page display modes; MultiPage, value 0, is the default.
 */
namespace Spire.PdfViewer.SL.PdfViewerMode
{
    public enum PdfViewerMode
    {
        MultiPage = 0,
        SinglePage = 1,
        DynamicSet = 2,
        Auto = 3,
    }
}
