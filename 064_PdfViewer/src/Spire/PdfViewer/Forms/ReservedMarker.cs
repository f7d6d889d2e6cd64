/*
 * Declares ReservedMarker, an internal class that has no members.
 */
namespace Spire.PdfViewer.Forms
{
    internal class ReservedMarker
    {
    }
}
