/*
 * Wraps a Hashtable that maps integer keys to ArrayLists of ints, and exposes typed properties
 * over slot 0 of chosen keys, or slot 1 for Mode2. Reading a key that is absent returns 0, and
 * writing creates the entry on demand. ToBytes serialises the whole table through
 * CharStringCodec.WriteDictionary into a memory stream. GetSize does a full serialisation just to
 * measure it.
 */
using System.Collections;
using System.IO;

internal class ValueTable2
{
    internal const int OffsetKey = 15;
    internal const int LengthKey = 16;
    internal const int AlignKey = 17;
    internal const int ModeKey = 18;
    internal const int PriorityKey = 19;
    internal const int OverrideFlagKey = 1230;
    internal const int ColorKey = 1236;
    internal const int StyleKey = 1237;
    internal const int DefaultKey = 1220;

    /// <summary>
    /// The caller's Hashtable is stored by reference, so changes made here are seen by the caller
    /// and changes made there are seen here.
    /// </summary>
    private readonly Hashtable table;

    public ValueTable2(Hashtable A_0)
    {
        table = A_0;
    }

    public Hashtable Table
    {
        get { return table; }
    }

    public int Length
    {
        get { return GetValue(LengthKey, 0, 0); }
        set { SetValue(LengthKey, value); }
    }

    public int Offset
    {
        get { return GetValue(OffsetKey, 0, 0); }
        set { SetValue(OffsetKey, value); }
    }

    public int Align
    {
        get { return GetValue(AlignKey, 0, 0); }
        set { SetValue(AlignKey, value); }
    }

    /// <summary>
    /// Mode and Mode2 share ModeKey as a two-slot entry. Setting either when the key is absent
    /// creates [0, 0], so the other one then reads 0.
    /// </summary>
    public int Mode2
    {
        get { return GetValue(ModeKey, 1, 0); }
        set { SetValue(ModeKey, value, 1, 2); }
    }

    public int Mode
    {
        get { return GetValue(ModeKey, 0, 0); }
        set { SetValue(ModeKey, value, 0, 2); }
    }

    /// <summary>
    /// Only the key's presence counts, whatever the stored value is.
    /// </summary>
    public bool HasOverride
    {
        get { return table.ContainsKey(OverrideFlagKey); }
    }

    public int Priority
    {
        get { return GetValue(PriorityKey, 0, 0); }
        set { SetValue(PriorityKey, value); }
    }

    public int Color
    {
        get { return GetValue(ColorKey, 0, 0); }
        set { SetValue(ColorKey, value); }
    }

    public int Style
    {
        get { return GetValue(StyleKey, 0, 0); }
        set { SetValue(StyleKey, value); }
    }

    public int GetSize()
    {
        // Each call allocates and writes a full serialisation.
        return ToBytes().Length;
    }

    public byte[] ToBytes()
    {
        using (var stream = new MemoryStream())
        {
            var writer = new FontDataWriter(stream);
            Serialize(writer);
            return stream.ToArray();
        }
    }

    public void Serialize(FontDataWriter A_0)
    {
        CharStringCodec.WriteDictionary(A_0, this);
    }

    public void ResetLength()
    {
        Remove(LengthKey);
    }

    public void ResetOffset()
    {
        Remove(OffsetKey);
    }

    public void ResetMode()
    {
        Remove(ModeKey);
    }

    public void ResetPriority()
    {
        Remove(PriorityKey);
    }

    private int GetValue(int key, int index, int defaultValue)
    {
        var values = (ArrayList)table[key];
        // A stored element is unboxed with (int), so it must be a boxed int.
        return values != null ? (int)values[index] : defaultValue;
    }

    private void CreateEntry(int key, int count)
    {
        // An int array of length count fills the list with zeros; for example, count 2 gives [0,
        // 0].
        var values = new ArrayList(new int[count]);
        table[key] = values;
    }

    private void Remove(int key)
    {
        table.Remove(key);
    }

    private void SetValue(int key, int value, int index, int count)
    {
        // An existing entry is reused at its current length. If it is shorter than index + 1, the
        // assignment below throws ArgumentOutOfRangeException.
        if (!table.ContainsKey(key))
        {
            CreateEntry(key, count);
        }

        var values = (ArrayList)table[key];
        values[index] = value;
    }

    /// <summary>
    /// Keys holding a single value are stored as one-element lists.
    /// </summary>
    private void SetValue(int key, int value)
    {
        SetValue(key, value, 0, 1);
    }
}
