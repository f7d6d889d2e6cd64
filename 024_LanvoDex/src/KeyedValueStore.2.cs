/*
 * Wraps a Hashtable keyed by integer codes whose values are ArrayLists of ints, and gives typed
 * get, set and clear access for a fixed group of codes. Codes written by the single-value setters
 * hold a one-slot list, while code 18 holds a two-slot list addressed by index. Missing codes read
 * as 0, and a setter creates the list on its first write. Serialization passes the whole store to
 * an outside writer and returns the buffered bytes.
 */
using System.Collections;
using System.IO;

internal class KeyedValueStore
{
    internal const int Key15 = 15;
    internal const int Key16 = 16;
    internal const int Key17 = 17;
    internal const int Key18 = 18;
    internal const int Key19 = 19;
    internal const int Key1230 = 1230;
    internal const int Key1236 = 1236;
    internal const int Key1237 = 1237;
    internal const int Key1220 = 1220;

    /// <summary>
    /// The same instance is handed out by Table, so changes made through either path are seen by
    /// both.
    /// </summary>
    private readonly Hashtable table;

    public KeyedValueStore(Hashtable table)
    {
        this.table = table;
    }

    public Hashtable Table
    {
        get { return table; }
    }

    public int GetKey16Value()
    {
        return GetValue(Key16, 0, 0);
    }

    public void SetKey16Value(int value)
    {
        SetValue(Key16, value);
    }

    public int GetKey15Value()
    {
        return GetValue(Key15, 0, 0);
    }

    public void SetKey15Value(int value)
    {
        SetValue(Key15, value);
    }

    public int GetKey17Value()
    {
        return GetValue(Key17, 0, 0);
    }

    public void SetKey17Value(int value)
    {
        SetValue(Key17, value);
    }

    public int GetKey18Second()
    {
        return GetValue(Key18, 1, 0);
    }

    public void SetKey18Second(int value)
    {
        // Size 2 makes the first write to either half of code 18 allocate both slots, and the
        // other slot stays 0 until it is set.
        SetValue(Key18, value, 1, 2);
    }

    public int GetKey18First()
    {
        return GetValue(Key18, 0, 0);
    }

    public void SetKey18First(int value)
    {
        SetValue(Key18, value, 0, 2);
    }

    public bool HasKey1230
    {
        get { return table.ContainsKey(Key1230); }
    }

    public int GetKey19Value()
    {
        return GetValue(Key19, 0, 0);
    }

    public void SetKey19Value(int value)
    {
        SetValue(Key19, value);
    }

    public int GetKey1236Value()
    {
        return GetValue(Key1236, 0, 0);
    }

    public void SetKey1236Value(int value)
    {
        SetValue(Key1236, value);
    }

    public int GetKey1237Value()
    {
        return GetValue(Key1237, 0, 0);
    }

    public void SetKey1237Value(int value)
    {
        SetValue(Key1237, value);
    }

    /// <summary>
    /// Builds the full byte array only to measure it, so it costs as much as Serialize.
    /// </summary>
    public int SerializedLength()
    {
        return Serialize().Length;
    }

    public byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            OutputWriter writer = new OutputWriter(stream);
            WriteTo(writer);
            // ToArray copies the buffered bytes out before the using block disposes the stream.
            return stream.ToArray();
        }
    }

    public void WriteTo(OutputWriter writer)
    {
        ObjectFactory.ykd(writer, this);
    }

    public void ClearKey16()
    {
        Remove(Key16);
    }

    public void ClearKey15()
    {
        Remove(Key15);
    }

    public void ClearKey18()
    {
        Remove(Key18);
    }

    public void ClearKey19()
    {
        Remove(Key19);
    }

    private int GetValue(int key, int index, int defaultValue)
    {
        // The Hashtable indexer gives null for a missing key, which selects the default value.
        ArrayList list = (ArrayList)table[key];
        if (list != null)
        {
            return (int)list[index];
        }
        return defaultValue;
    }

    private void CreateList(int key, int size)
    {
        // new int[size] seeds the list with size zero-valued ints, so any slot below size can be
        // assigned by index at once.
        ArrayList list = new ArrayList(new int[size]);
        table[key] = list;
    }

    private void Remove(int key)
    {
        table.Remove(key);
    }

    private void SetValue(int key, int value, int index, int size)
    {
        // An existing list is reused as it is, so it keeps the size given by whichever setter
        // created it.
        if (!table.ContainsKey(key))
        {
            CreateList(key, size);
        }
        ArrayList list = (ArrayList)table[key];
        list[index] = value;
    }

    private void SetValue(int key, int value)
    {
        SetValue(key, value, 0, 1);
    }
}
