/// <summary>
/// Indexes PropertyItem2 items by their packed GetKey value; adding a null item throws, and Find
/// returns null rather than throwing when the key is absent.
/// </summary>
internal sealed class ComponentKeyedCollection : System.Collections.ObjectModel.KeyedCollection<long, PropertyItem2>
{
    protected override long GetKeyForItem(PropertyItem2 item)
    {
        if (item == null)
        {
            throw new System.ArgumentNullException("item");
        }

        return item.GetKey();
    }

    public PropertyItem2 Find(long key)
    {
        try
        {
            return base[key];
        }
        catch (System.Exception)
        {
            return null;
        }
    }

    public ComponentKeyedCollection()
    {
    }
}
