// The names the message save calls the named-property storage by (GetName/GetStorage: the
// "__nameid_version1.0" storage name and its streams), and the store's SaveEntry: every entry of
// this store is one of its binary streams, kept under its tag as the constructor keeps them.
internal sealed partial class NamedPropertyStore
{
    public string GetName()
    {
        return StreamName;
    }

    public object GetStorage()
    {
        return Streams;
    }

    public override void SaveEntry(PropertyValue value)
    {
        if (value == null)
            throw new System.ArgumentNullException("value");
        GetEntries().Set(value.Tag(), value);
    }
}
