using System;

namespace Spire.PdfViewer
{
    /// <summary>
    /// Represents the method that will handle the event raised when a document is closed.
    /// </summary>
    public delegate void DocumentClosedEventHandler(object sender, EventArgs args);
}
