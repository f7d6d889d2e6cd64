/// <summary>
/// Returns a new LineBreakLayout as the list transformer on each call.
/// </summary>
internal class LineBreakSource : IResourceSource2
{
    public IListTransformer CreateTransformer()
    {
        return new LineBreakLayout();
    }
}
