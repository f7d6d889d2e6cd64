/*
 * Declares an internal event handler delegate taking a sender and EventArgs.
 */
namespace Spire.PdfViewer.Forms
{
    using System;

    internal delegate void ViewerEventHandler(object sender, EventArgs e);
}
