/// <summary>
/// Counts increments per object key, using the dictionary's default key equality. Increment adds a
/// key at 1 or raises its count. Release lowers the count by one, removes the key once it reaches
/// zero, and ignores unknown keys. Stored counts therefore stay at one or more, so Contains and
/// Keys see only keys with outstanding increments.
/// </summary>
internal class ReferenceCounter
{
    internal void Clear()
    {
        counts.Clear();
    }
    internal void Increment( object key)
    {
        int count;
        if (counts.TryGetValue(key, out count))
        {
            counts[key] = count + 1;
            return;
        }
        counts.Add( key, 1);
    }
    internal void Release( object key)
    {
        int count;
        if (!counts.TryGetValue(key, out count))
        {
            return;
        }
        if (count > 0)
        {
            count--;
        }
        if (count != 0)
        {
            counts[key] = count;
            return;
        }
        counts.Remove(key);
    }
    internal bool Contains( object key)
    {
        return counts.ContainsKey(key);
    }
    internal System.Collections.IEnumerable Keys
    {
        get
        {
            return counts.Keys;
        }
    }
    private readonly System.Collections.Generic.Dictionary<
        object, int> counts = new System.Collections.Generic.Dictionary<
            object, int>();
    public ReferenceCounter()
    {
    }
}
