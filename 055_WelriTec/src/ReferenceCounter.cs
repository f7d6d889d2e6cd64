/*
 * Counts how many times each object has been registered and keeps an entry only while its count is
 * above zero. Keys are compared with the Dictionary's default equality.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
internal class ReferenceCounter
{
    private readonly Dictionary<object, int> counts = new Dictionary<object, int>();
    internal void Clear()
    {
        this.counts.Clear();
    }
    internal void Increment(object A_0)
    {
        int num;
        if (this.counts.TryGetValue(A_0, out num))
        {
            this.counts[A_0] = ++num;
            return;
        }
        this.counts.Add(A_0, 1);
    }
    /// <summary>
    /// Unknown objects are ignored. An object incremented twice needs two decrements, after which
    /// its entry is removed and Contains returns false.
    /// </summary>
    internal void Decrement(object A_0)
    {
        int num;
        if (!this.counts.TryGetValue(A_0, out num))
        {
            return;
        }
        if (num > 0)
        {
            num--;
        }
        if (num == 0)
        {
            this.counts.Remove(A_0);
            return;
        }
        this.counts[A_0] = num;
    }
    internal bool Contains(object A_0)
    {
        return this.counts.ContainsKey(A_0);
    }
    [SpecialName]
    internal IEnumerable Keys()
    {
        return this.counts.Keys;
    }
}
