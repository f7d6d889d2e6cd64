// The EMF object table (015 StockCache) under the names its callers use; each forwards to this copy's member.
internal partial class StockCache
{
    public void SetObject(object value, int index) { SetItem(value, index); }
    public object GetObject(int index) { return GetItem(index); }
    public object RemoveObject(int index) { return ReleaseItem(index); }
}
