/*
 * Keeps a map from int keys to object values in two parallel arrays sorted by key, so the first
 * count slots hold the live entries in ascending key order. Lookups, Add and the indexer
 * binary-search that sorted prefix, and Insert shifts later entries right to open a slot, growing
 * the arrays through EnsureCapacity and the Capacity setter. Removal shifts entries left and
 * clears the freed slot. The position-based accessors check the index against count, not against
 * the array length.
 */
using System;


internal partial class ByteTableReader
{
    private const int InitialSize = 16;
    public int[] keys;
    public object[] values;
    private int count;
    public ByteTableReader() { keys = new int[16]; values = new object[16]; }
    /// <summary>
    /// A size of zero is accepted; the first insert then grows the arrays to 16 slots through
    /// EnsureCapacity.
    /// </summary>
    public ByteTableReader(int initialSize)
    {
        if (initialSize < 0) throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䳞ࠠ㓢⣤ꯦśةሬሮ", 5));
        keys = new int[initialSize];
        values = new object[initialSize];
    }
    /// <summary>
    /// Replaces both arrays without touching count or checking order, so the caller must supply
    /// keys sorted ascending in the first count slots and a values array at least as long.
    /// </summary>
    public void SetArrays(int[] keys, object[] values)
    {
        this.keys = keys;
        this.values = values;
    }

    public void Add(int key, object value)
    {
        // A negative result is the bitwise complement of the insertion point, which is what ~index
        // hands to Insert.
        var index = ArrayUtilities.BinarySearch(keys, 0, count, key);
        if (index >= 0)
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("佐撼\u3025彧斲㭳扵㵷睹", 12));

        Insert(~index, key, value);
    }

    public int Capacity
    {
        get => keys.Length;
        set
        {
            if (value == keys.Length)
                return;

            if (value < count)
                throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("佐撼\u3025彧斲㭳扵㵷睹", 15));

            // A capacity of zero, which the check above allows only when the table is empty, gets
            // fresh 16-slot arrays instead of empty ones, so nothing needs copying.
            var new_keys = value > 0 ? new int[value] : new int[InitialSize];
            var new_values = value > 0 ? new object[value] : new object[InitialSize];

            //if a value greater than zero assigned, we just copy the old array to the new one
            if (value > 0)
            {
                Array.Copy(keys, 0, new_keys, 0, count);
                Array.Copy(values, 0, new_values, 0, count);
            }
            keys = new_keys;
            values = new_values;
        }
    }

    /// <summary>
    /// Setting Count directly changes how many slots the searches and accessors treat as live,
    /// without moving or clearing any array contents.
    /// </summary>
    public int Count { get => count; set => count = value; }

    public void Clear()
    {
        count = 0;
        keys = new int[InitialSize];
        values = new object[InitialSize];
    }

    /// <summary>
    /// The clone keeps the capacity but starts with zero entries and its own arrays, so no keys or
    /// values are carried over or shared.
    /// </summary>
    public ByteTableReader Clone()
    {
        var newHashtable = (ByteTableReader)MemberwiseClone();
        newHashtable.count = 0;
        newHashtable.keys = new int[keys.Length];
        newHashtable.values = new object[values.Length];

        return newHashtable;
    }

    public bool ContainsKey(int key)
    {
        return IndexOfKey(key) >= 0;
    }

    public bool HasKey(int key)
    {
        return IndexOfKey(key) >= 0;
    }

    public bool ContainsValue(object value)
    {
        return IndexOfValue(value) >= 0;
    }
    public void CopyTo(Array array, int arrayIndex)
    {
        for (int i = 0; i < Count; i++)
        {
            var entry = new System.Collections.DictionaryEntry(keys[i], values[i]);
            array.SetValue(entry, i + arrayIndex);
        }
    }

    /// <summary>
    /// Doubles the current length, or starts at 16 from an empty array, and takes min if that is
    /// larger; for example, a full 16-slot table needing 17 grows to 32.
    /// </summary>
    void EnsureCapacity(int min)
    {
        int size = 0;

        if (keys.Length == 0)
        {
            size = 16;
        }
        else
        {
            size = keys.Length * 2;
        }
        if (size < min)
        {
            size = min;
        }
        Capacity = size;
    }
    public object ValueAt(int index)
    {
        if (index < 0 || count <= index)
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("阰㥲\u2004全貶嶸盺", 13));

        return values[index];
    }

    public int KeyAt(int index)
    {
        if (index < 0 || count <= index)
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("阰㥲\u2004全貶嶸盺", 13));

        return keys[index];
    }

    /// <summary>
    /// Get returns null both for a missing key and for a key whose stored value is null; set
    /// overwrites an existing key or inserts the new one at its sorted place.
    /// </summary>
    public object this[int key]
    {
        get
        {
            int idx = IndexOfKey(key);
            return (idx >= 0) ? values[idx] : null;
        }
        set
        {
            int idx = ArrayUtilities.BinarySearch(keys, 0, count, key);
            if (idx >= 0)
            {
                values[idx] = value;
            }
            else
            {
                Insert(~idx, key, value);
            }
        }
    }

    public int IndexOfKey(int key)
    {
        int index = ArrayUtilities.BinarySearch(keys, 0, count, key);
        if (index < 0)
        {
            return -1;
        }
        else
            return index;
    }

    /// <summary>
    /// Array.IndexOf over only the live slots is a linear scan using Equals, unlike the binary
    /// search used for keys.
    /// </summary>
    public int IndexOfValue(object value)
    {
        return Array.IndexOf(values, value, 0, count);
    }

    /// <summary>
    /// Example: with keys 2, 5, 9 and 7 inserted at index 2, the 9 is copied to slot 3, 7 is
    /// written to slot 2 and count becomes 4.
    /// </summary>
    void Insert(int idx, int key, object value)
    {
        if (count == keys.Length)
        {
            EnsureCapacity(count + 1);
        }
        if (idx < count)
        {
            Array.Copy(keys, idx, keys, idx + 1, count - idx);
            Array.Copy(values, idx, values, idx + 1, count - idx);
        }

        //do the insert
        keys[idx] = key;
        values[idx] = value;
        count++;
    }
    public void RemoveAt(int idx)
    {
        if (idx < 0 || idx >= count)
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("阰㥲㑴ꩶ旸㽺㱼", 0));

        count--;
        if (idx < count)
        {
            Array.Copy(keys, idx + 1, keys, idx, count - idx);
            Array.Copy(values, idx + 1, values, idx, count - idx);
        }

        // Zeroing the now-unused last slot drops the reference to the removed value so the array
        // keeps no stale object alive.
        keys[count] = 0;
        values[count] = null;
    }
    /// <summary>
    /// An absent key is ignored rather than causing an exception.
    /// </summary>
    public void Remove(int key)
    {
        var idx = IndexOfKey(key);
        if (idx >= 0)
        {
            RemoveAt(idx);
        }
    }

    public void SetValueAt(int index, object value)
    {
        if (index < 0 || count <= index)
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("阰㥲\u2004全貶嶸盺", 16));

        values[index] = value;
    }

    public void TrimToSize()
    {
        // On an empty table this leaves 16 slots, through the Capacity setter's zero case.
        Capacity = count;
    }
}
