// Written from its callers: the renderer base's metafile-drawing flag. DocumentPaginator.RenderPages sets it with EnableDrawing(true) when a page is drawn into an EMF image
// (and in RenderPage onto a caller's Graphics); the renderers read it (a negative measured run width then moves the start, and run height stays bounded), as
// DocumentPainter's IsDirty, set by DocumentLayouter.2.2 for ImageType.Metafile only.
internal partial class DocumentPaginator
{
    private bool drawingEnabled;

    internal void EnableDrawing(bool value)
    {
        this.drawingEnabled = value;
    }

    internal bool IsDrawingEnabled()
    {
        return this.drawingEnabled;
    }
}
