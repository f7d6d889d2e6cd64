// IRangeCursor's other names for the same members (IRangeCursor.cs declares them as Entries and
// MoveTo; CodePageStore implements them as GetEntries and Write): forwarded by signature.
internal abstract partial class CodePageStore
{
    LongKeyDictionary IRangeCursor.Entries
    {
        get { return ((IRangeCursor)this).GetEntries(); }
    }

    void IRangeCursor.MoveTo(PropertyValue value, long flags, long tag)
    {
        ((IRangeCursor)this).Write(value, flags, tag);
    }

    void IRangeCursor.MoveTo(VersionedPropertyStore store, long flags, long tag)
    {
        ((IRangeCursor)this).Write(store, flags, tag);
    }

    void IRangeCursor.MoveTo(long value, long flags, long tag)
    {
        ((IRangeCursor)this).Write(value, flags, tag);
    }
}
