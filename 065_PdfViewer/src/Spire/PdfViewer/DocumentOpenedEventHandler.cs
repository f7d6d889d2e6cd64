using System;

namespace Spire.PdfViewer
{
    /// <summary>
    /// Represents the method that will handle the event raised when a document is opened.
    /// </summary>
    public delegate void DocumentOpenedEventHandler(object sender, EventArgs args);
}
