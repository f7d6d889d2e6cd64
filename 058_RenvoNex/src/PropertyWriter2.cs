/// <summary>
/// The target a .msg storage entry (EntryBase2/EntryWriter family) writes the properties it reads into:
/// the property table, the store calls for a property, attachment, recipient, plain value and nested
/// bag, the append call, and the named-property storage. RecordTableBase implements it; the entries
/// resolve child entries through it by name (IPathResolver).
/// </summary>
internal interface PropertyWriter2 : IPathResolver
{
    LongKeyDictionary __n5feceb66ffc86f38d952786c();

    void __n5feceb66ffc86f38d952786c(PropertyItem item, long typeCode, long key);

    void __n5feceb66ffc86f38d952786c(OutlookAttachment attachment, long typeCode, long key);

    void __n5feceb66ffc86f38d952786c(OutlookRecipient recipient, long typeCode, long key);

    void __n5feceb66ffc86f38d952786c(long value, long typeCode, long key);

    void __n5feceb66ffc86f38d952786c(PropertyBag bag, long typeCode, long key);

    void __n6b86b273ff34fce19d6b804e(PropertyItem item, long typeCode, long key);

    void __n5feceb66ffc86f38d952786c(MsgPropertyWriter writer);
}
