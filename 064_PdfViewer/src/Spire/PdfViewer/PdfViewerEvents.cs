/*
 * Event delegates for document open and close and page number change; zoom change passes its
 * factor as an int.
 */
using System;

namespace Spire.PdfViewer
{
    public delegate void DocumentOpenedEventHandler(object sender, EventArgs args);
    public delegate void DocumentClosedEventHandler(object sender, EventArgs args);
    public delegate void ZoomChangedEventHandler(object sender, int zoomFactor);
    public delegate void PageNumberChangedEventHandler(object sender, EventArgs args);
}
