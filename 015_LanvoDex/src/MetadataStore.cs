/*
 * Wraps a Hashtable that maps integer keys to ArrayLists of int, exposing fixed keys as getter and
 * setter pairs. Getters return one slot or 0 when the key is absent; setters create a zero-filled
 * list on first use and then overwrite one slot, and the Clear methods delete a key so its getters
 * fall back to 0. Serialization goes to DictionaryCodec through WriteTo, and ToBytes and
 * ByteLength run it into memory.
 */
using System;
using System.IO;

internal class MetadataStore
{
    internal const int CountKey = 15;

    internal const int OffsetKey = 16;

    internal const int LengthKey = 17;

    internal const int FlagsKey = 18;

    internal const int WidthKey = 19;

    internal const int MarkerKey = 1230;

    internal const int ExtraKey = 1236;

    internal const int TrailerKey = 1237;

    internal const int BaseKey = 1220;

    /// <summary>
    /// The constructor and Store() share this same Hashtable reference with callers, so changes
    /// made outside show through here.
    /// </summary>
    private readonly System.Collections.Hashtable store;

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Hashtable Store()
    {
        return store;
    }

    public MetadataStore(System.Collections.Hashtable store)
    {
        this.store = store;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Offset()
    {
        return GetValue(16, 0, 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Offset(int value)
    {
        SetValue(16, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Count()
    {
        return GetValue(15, 0, 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Count(int value)
    {
        SetValue(15, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Length()
    {
        return GetValue(17, 0, 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Length(int value)
    {
        SetValue(17, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int FlagsSecond()
    {
        // Key 18 holds two slots, Flags at index 0 and FlagsSecond at index 1; both setters create
        // a two-slot list, so Flags(5) on an empty store gives [5, 0] and a later FlagsSecond(3)
        // gives [5, 3].
        return GetValue(18, 1, 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void FlagsSecond(int value)
    {
        SetValue(18, value, 1, 2);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Flags()
    {
        return GetValue(18, 0, 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Flags(int value)
    {
        SetValue(18, value, 0, 2);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasMarker()
    {
        // Only the key's presence is tested; its value is never read.
        return store.ContainsKey(1230);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Width()
    {
        return GetValue(19, 0, 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Width(int value)
    {
        SetValue(19, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ExtraCount()
    {
        return GetValue(1236, 0, 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ExtraCount(int value)
    {
        SetValue(1236, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int TrailerCount()
    {
        return GetValue(1237, 0, 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void TrailerCount(int value)
    {
        SetValue(1237, value);
    }

    /// <summary>
    /// Serializes the whole store on every call just to measure it.
    /// </summary>
    public int ByteLength()
    {
        return ToBytes().Length;
    }

    public byte[] ToBytes()
    {
        checked
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                BigEndianWriter2 writer = new BigEndianWriter2(memoryStream);
                WriteTo(writer);
                return memoryStream.ToArray();
            }
        }
    }

    public void WriteTo(BigEndianWriter2 writer)
    {
        DictionaryCodec.WriteDictionary(writer, this);
    }

    public void ClearOffset()
    {
        Remove(16);
    }

    public void ClearCount()
    {
        Remove(15);
    }

    public void ClearFlags()
    {
        Remove(18);
    }

    public void ClearWidth()
    {
        Remove(19);
    }

    private int GetValue(int key, int index, int defaultValue)
    {
        // An absent key yields defaultValue; otherwise the value is cast to ArrayList and the slot
        // unboxed to int, which throws if index is past the list's end.
        System.Collections.ArrayList arrayList = (System.Collections.ArrayList)store[key];
        if (arrayList != null)
        {
            return (int)arrayList[index];
        }
        return defaultValue;
    }

    private void CreateEntry(int key, int size)
    {
        // Built from a zero-filled int array, so unset slots read back as 0.
        System.Collections.ArrayList value = new System.Collections.ArrayList(new int[size]);
        store[key] = value;
    }

    private void Remove(int key)
    {
        store.Remove(key);
    }

    private void SetValue(int key, int value, int index, int size)
    {
        // An existing list is reused with its other slots intact; only a missing key gets a fresh
        // list of the given size.
        if (!store.ContainsKey(key))
        {
            CreateEntry(key, size);
        }
        System.Collections.ArrayList arrayList = (System.Collections.ArrayList)store[key];
        arrayList[index] = value;
    }

    private void SetValue(int key, int value)
    {
        SetValue(key, value, 0, 1);
    }
}
