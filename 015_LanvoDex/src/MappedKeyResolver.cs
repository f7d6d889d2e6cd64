/// <summary>
/// Appends to the key list the mapped value of each key found in its hashtable; unmapped keys stay
/// and nothing is removed.
/// </summary>
internal abstract class MappedKeyResolver : KeyResolver
{
    private readonly System.Collections.Hashtable mapping;

    protected MappedKeyResolver(System.Collections.Hashtable keyMapping)
    {
        mapping = keyMapping;
    }

    internal override void Resolve(System.Collections.ArrayList keys)
    {
        // Mapped values are collected apart first, since adding to keys while enumerating it would
        // throw.
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        foreach (int key in keys)
        {
            if (mapping.ContainsKey(key))
            {
                arrayList.Add(mapping[key]);
            }
        }
        foreach (int value in arrayList)
        {
            keys.Add(value);
        }
    }
}
