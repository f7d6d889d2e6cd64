/*
 * Lists the viewer's page display modes: multi, single, dynamic set, auto.
 */
using Spire.PdfViewer.Forms.PdfViewerMode;
using System.Windows.Forms;

namespace Spire.PdfViewer.Forms.PdfViewerMode
{
    public enum PdfViewerMode
    {
        MultiPage,
        SinglePage,
        DynamicSet,
        Auto
    }
}
