// Written from its callers (PdfDocumentViewer's render, paint and open code): the viewer's paint-complete, mouse-state, form-update and annotation steps.
using System.Drawing;
using System.Windows.Forms;

namespace Spire.PdfViewer.Forms
{
    public partial class PdfDocumentViewer
    {
        // After the pages are painted: nothing is drawn over them (no selection or find overlay in the code).
        private void OnCompllatePaintPages(PaintEventArgs e)
        {
        }

        // After a single-page paint: the hand tool's cursor while dragging, else the default one.
        private void UpdateMouseState(PaintEventArgs e)
        {
            this.Cursor = isDragging ? Cursors.Hand : defaultCursor;
        }

        // A document was opened: the control is redrawn.
        private void UpdateForm()
        {
            this.Invalidate();
        }

        // The page image LanvoDex renders already holds the page's annotations.
        private void RenderAnnotations(Graphics graphics, Rectangle bounds)
        {
        }
    }
}
