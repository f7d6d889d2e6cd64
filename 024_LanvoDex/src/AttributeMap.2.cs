/*
 * Wraps a Hashtable that maps integer keys to ArrayLists of boxed ints, and exposes typed
 * properties that each read or write one slot of one key's list. Getters return 0 when the key is
 * absent, and setters create a zero-filled list of the needed size on first write. Ascent and
 * Descent share AscentKey as a two-slot list, using slot 1 and slot 0. The Write* methods only
 * delete their key from the table. ToBytes serializes through spr2137.wiz into a memory stream,
 * and Length repeats that full serialization on each call.
 */
using System.IO;
using System.Collections;

internal class AttributeMap
{
    internal const int HeightKey = 15;
    internal const int WidthKey = 16;
    internal const int WeightKey = 17;
    internal const int AscentKey = 18;
    internal const int SpacingKey = 19;
    internal const int OverrideKey = 1230;
    internal const int OffsetKey = 1236;
    internal const int LimitKey = 1237;
    internal const int ReservedKey = 1220;
    /// <summary>
    /// Held by reference, so every property change is visible to whoever passed the table in, and
    /// their changes are visible here.
    /// </summary>
    private readonly Hashtable values;

    public AttributeMap(Hashtable values)
    {
        this.values = values;
    }

    public Hashtable Values
    {
        get
        {
            return values;
        }
    }

    public int Width
    {
        get
        {
            return GetValue(WidthKey, 0, 0);
        }
        set
        {
            SetValue(WidthKey, value);
        }
    }

    public int Height
    {
        get
        {
            return GetValue(HeightKey, 0, 0);
        }
        set
        {
            SetValue(HeightKey, value);
        }
    }

    public int Weight
    {
        get
        {
            return GetValue(WeightKey, 0, 0);
        }
        set
        {
            SetValue(WeightKey, value);
        }
    }

    public int Ascent
    {
        get
        {
            // Slot 1 of the shared AscentKey list; both Ascent and Descent setters create that
            // list with two slots, so either order of first writes works.
            return GetValue(AscentKey, 1, 0);
        }
        set
        {
            SetValue(AscentKey, value, 1, 2);
        }
    }

    public int Descent
    {
        get
        {
            return GetValue(AscentKey, 0, 0);
        }
        set
        {
            SetValue(AscentKey, value, 0, 2);
        }
    }

    public bool HasOverride
    {
        get
        {
            return values.ContainsKey(OverrideKey);
        }
    }

    public int Spacing
    {
        get
        {
            return GetValue(SpacingKey, 0, 0);
        }
        set
        {
            SetValue(SpacingKey, value);
        }
    }

    public int Offset
    {
        get
        {
            return GetValue(OffsetKey, 0, 0);
        }
        set
        {
            SetValue(OffsetKey, value);
        }
    }

    public int Limit
    {
        get
        {
            return GetValue(LimitKey, 0, 0);
        }
        set
        {
            SetValue(LimitKey, value);
        }
    }

    public int Length()
    {
        // Builds the whole byte array just to measure it, so the cost matches a full ToBytes call.
        return ToBytes().Length;
    }

    public byte[] ToBytes()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            BinaryStreamWriter writer = new BinaryStreamWriter(stream);
            Serialize(writer);
            return stream.ToArray();
        }
    }

    public void Serialize(BinaryStreamWriter writer)
    {
        spr2137.wiz(writer, this);
    }

    public void WriteWidth()
    {
        RemoveKey(WidthKey);
    }

    public void WriteHeight()
    {
        RemoveKey(HeightKey);
    }

    public void WriteAscent()
    {
        RemoveKey(AscentKey);
    }

    public void WriteSpacing()
    {
        RemoveKey(SpacingKey);
    }

    private int GetValue(int key, int index, int defaultValue)
    {
        // A stored value that is not an ArrayList throws InvalidCastException, and an index past
        // the list's end throws ArgumentOutOfRangeException, for example slot 1 of a one-slot list
        // supplied by the caller.
        ArrayList list = (ArrayList)values[key];
        if (list != null)
        {
            return (int)list[index];
        }
        return defaultValue;
    }

    private void CreateList(int key, int size)
    {
        // Wrapping a zeroed int array gives a list whose unset slots read back as 0. For example,
        // setting Descent to 5 on an empty map stores [5, 0], so Ascent then reads 0.
        ArrayList list = new ArrayList(new int[size]);
        values[key] = list;
    }

    private void RemoveKey(int key)
    {
        values.Remove(key);
    }

    private void SetValue(int key, int value, int index, int size)
    {
        // An existing list is reused whatever its length, so the requested size only matters when
        // the key is new.
        if (!values.ContainsKey(key))
        {
            CreateList(key, size);
        }
        ArrayList list = (ArrayList)values[key];
        list[index] = value;
    }

    /// <summary>
    /// Single-value keys live at index 0 of a one-element list.
    /// </summary>
    private void SetValue(int key, int value)
    {
        SetValue(key, value, 0, 1);
    }
}
