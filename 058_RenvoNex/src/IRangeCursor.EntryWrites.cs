// The members of IRangeCursor that its implementer CodePageStore gives (explicitly) and the .msg
// entry handlers call: the entry table, a Write per kind of value (value, attachment, recipient,
// store, number, named-property store).
internal partial interface IRangeCursor
{
    LongKeyDictionary GetEntries();

    void Write(PropertyValue value, long start, long end);

    void Write(OutlookAttachment attachment, long start, long end);

    void Write(OutlookRecipient recipient, long start, long end);

    void Write(VersionedPropertyStore store, long start, long end);

    void Write(long position, long start, long end);

    void Write(NamedPropertyStore store);
}
