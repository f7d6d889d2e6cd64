// Written from its caller (015 SyncedPageWrapper.GetSourceState, the ITextRun the subset face wraps): the source face set by SetSource.
internal partial class SyncedPageWrapper
{
    private OpenTypeFace GetSource()
    {
        return _source;
    }
}
