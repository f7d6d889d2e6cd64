/// <summary>
/// Exposes a PdfArray as an always-visible IBrushProvider. GetBrush and context changes call Commit
/// first, so subclasses can write pending state into the array. The array constructor calls Refresh
/// to read it back; both hooks are empty here.
/// </summary>
internal class PrintSession : IBrushProvider
{
    private ObjectResolver resolver;
    private PdfArray items;
    public bool IsVisible
    {
        get
        {
            return true;
        }
    }
    internal PrintSession(ObjectResolver resolver)
    {
        this.resolver = resolver;
        this.items = new PdfArray();
    }
    internal PrintSession(PdfArray items, ObjectResolver resolver)
    {
        this.resolver = resolver;
        this.items = items;
        this.Refresh();
    }
    private void OnContextChanged(object sender, ISignatureContext e)
    {
        this.Commit();
    }
    PdfObject IBrushProvider.GetBrush()
    {
        this.Commit();
        return this.items;
    }
    protected virtual void Commit()
    {
    }
    protected virtual void Refresh()
    {
    }
}
