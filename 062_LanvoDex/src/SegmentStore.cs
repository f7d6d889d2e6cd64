/// <summary>
/// Holds one SegmentCollection created at construction and exposed through a get-only Storage
/// property.
/// </summary>
internal class SegmentStore
{
    private SegmentCollection _storage;

    public SegmentStore()
    {

        _storage = new SegmentCollection();

    }

    public SegmentCollection Storage
    {
        get { return _storage; }
    }
}
