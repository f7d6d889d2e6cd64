namespace Spire.PdfViewer
{
    /// <summary>
    /// Represents the method that will handle the event raised when the zoom factor changes.
    /// </summary>
    public delegate void ZoomChangedEventHandler(object sender, int zoomFactor);
}
