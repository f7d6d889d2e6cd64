/*
 * Exposes the keys of a non-generic IDictionary as a read-only IItemSet. Membership, enumeration
 * and count pass through to the dictionary, while Add, Clear and Remove throw
 * NotSupportedException.
 */
using System.Collections;

internal class DictionaryAdapter : IItemSet
{
    readonly System.Collections.IDictionary dictionary;

    internal DictionaryAdapter(IDictionary vDictionary)
    {
        this.dictionary = vDictionary;
    }

    public bool Add(object vValue)
    {
        throw new System.NotSupportedException("õԪ");
    }

    public void Clear()
    {
        throw new System.NotSupportedException("ͼֵ");
    }

    /// <summary>
    /// Tests keys only, because IDictionary.Contains looks up a key and not a value.
    /// </summary>
    public bool Contains(object vValue)
    {
        return this.dictionary.Contains(vValue);
    }

    public IEnumerator GetEnumerator()
    {
        return this.dictionary.Keys.GetEnumerator();
    }

    public bool Remove(object vValue)
    {
        throw new System.NotSupportedException("");
    }

    public int Count
    {
        get
        {
            return this.dictionary.Count;
        }
    }
}
