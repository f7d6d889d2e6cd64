/// <summary>
/// Holds a PDF array of entries for a document writer and exposes it through IActionCollection,
/// calling the overridable Update before each GetVisibility returns the array.
/// </summary>
internal class StateController : IActionCollection
{
    private PdfDocumentWriter writer;
    private PdfArray entries;
    public bool IsReady()
    {
        return true;
    }
    internal StateController(PdfDocumentWriter documentWriter)
    {
writer = documentWriter;
entries = new PdfArray();
    }
    internal StateController(PdfArray items, PdfDocumentWriter documentWriter)
    {
writer = documentWriter;
entries = items;
// This override runs inside the base constructor, before any derived constructor body.
Refresh();
    }
    private void OnChanged(object sender, ChangeEventArgs e)
    {
Update();
    }
    IVisibility IActionCollection.GetVisibility()
    {
Update();
return entries;
    }
    protected virtual void Update()
    {
    }
    protected virtual void Refresh()
    {
    }
}
