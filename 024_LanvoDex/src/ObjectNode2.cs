/// <summary>
/// Stores attribute values under integer keys and can defer to a parent source's attribute map for
/// keys it lacks. Only ResolveValue climbs the parent chain; GetValue and StoreValue touch the
/// local map alone. Duplicate gives the copy its own map but keeps the same parent.
/// </summary>
internal class ObjectNode2 : IAttributeMap
{
    private IAttributeSource parent;
    private IntObjectMap values = new IntObjectMap();

    /// <summary>
    /// Gets the value for the key, falling back to the parent's attributes
    /// </summary>
    public object ResolveValue(int key)
    {
        object value = values.Get(key);
        // A key stored with a null value counts as missing, so the lookup still falls through to
        // the parent.
        if (value == null && Parent != null)
        {
            IAttributeMap parentMap = Parent.GetAttributeMap();
            if (parentMap != null)
                return parentMap.ResolveValue(key);
        }
        return value;
    }

    public object GetValue(int key)
    {
        return values.Get(key);
    }

    public void StoreValue(int key, object value)
    {
        values.Set(key, value);
    }

    public ObjectNode2 Duplicate()
    {
        ObjectNode2 copy = (ObjectNode2)MemberwiseClone();
        copy.values = new IntObjectMap(values);
        return copy;
    }

    public IAttributeSource Parent
    {
        get { return parent; }
        set { parent = value; }
    }
}
