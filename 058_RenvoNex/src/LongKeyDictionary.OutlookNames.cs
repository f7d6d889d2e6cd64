using System.Collections;

// The names the Outlook message classes call LongKeyDictionary's members by.
internal partial class LongKeyDictionary
{
    // Stores under the key, adding the key to the key list when it is new (the key list is what
    // the writers walk).
    public virtual void Set(long key, PropertyValue value)
    {
        AddEntry(key, value);
    }

    public virtual void Put(long key, PropertyValue value)
    {
        AddEntry(key, value);
    }

    public virtual PropertyValue Get(long key)
    {
        return GetEntry(key);
    }

    public virtual ICollection Keys()
    {
        return this.keys;
    }

    public virtual ICollection GetKeys()
    {
        return this.keys;
    }

    public virtual ICollection GetItems()
    {
        return this.entries.Values;
    }

    public virtual ICollection GetValues()
    {
        return this.entries.Values;
    }

    public virtual PropertyValue GetProperty(long key)
    {
        return GetEntry(key);
    }

    public virtual ICollection GetAll()
    {
        return this.entries.Values;
    }

    public virtual PropertyValue GetValue(long key)
    {
        return GetEntry(key);
    }

    // The coded names some callers use for the same members: __n5fe..(key, value) stores,
    // __n5fe..(key) removes, __n6b86..(key) reads, __nd4735..(key) tests, __n4e07..() lists the keys
    // and __n4b227..() the values.
    public virtual void __n5feceb66ffc86f38d952786c(long key, PropertyValue value)
    {
        AddEntry(key, value);
    }

    public virtual void __n5feceb66ffc86f38d952786c(long key)
    {
        RemoveEntry(key);
    }

    public virtual PropertyValue __n6b86b273ff34fce19d6b804e(long key)
    {
        return GetEntry(key);
    }

    public virtual bool __nd4735e3a265e16eee03f5971(long key)
    {
        return ContainsKey(key);
    }

    public virtual ICollection __n4e07408562bedb8b60ce05c1()
    {
        return this.keys;
    }

    public virtual ICollection __n4b227777d4dd1fc61c6f884f()
    {
        return this.entries.Values;
    }
}
