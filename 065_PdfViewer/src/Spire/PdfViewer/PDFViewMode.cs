/*
 * Declares a view mode enumeration whose single member, Default, has value zero.
 */
namespace Spire.PdfViewer
{
    public enum PDFViewMode
    {
        Default
    }
}
