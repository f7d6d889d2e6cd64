/*
 * Keeps integer settings in a caller-supplied Hashtable that maps an int key to an ArrayList of
 * boxed ints, and each property reads or writes one slot of one key's list. Reads of a missing key
 * give 0, writes create a zero-filled list on demand, and the Clear methods drop a key's whole
 * list. Serialize runs PropertySerializer.wef over the store into a memory stream, and GetLength
 * measures the store by serializing it in full.
 */
using System;
using System.Collections;

/// <summary>
/// Store of numeric properties keyed by type.
/// </summary>
internal class PropertyStore
{
    #region Constants

    internal const int Key15 = 15;
    internal const int Key16 = 16;
    internal const int Key17 = 17;
    internal const int Key18 = 18;
    internal const int Key19 = 19;
    internal const int Key1230 = 1230;
    internal const int Key1236 = 1236;
    internal const int Key1237 = 1237;
    internal const int Key1220 = 1220;

    #endregion

    #region Fields

    private readonly System.Collections.Hashtable _toneReproductionCurves;

    #endregion

    #region Constructors

    public PropertyStore(System.Collections.Hashtable toneReproductionCurves)
    {
        // The table is stored by reference, not copied, so Properties2 and any outside holder see
        // the same entries.
        this._toneReproductionCurves = toneReproductionCurves;
    }

    #endregion

    #region Properties

    public Hashtable Properties2
    {
        get { return _toneReproductionCurves; }
    }

    public int Weight
    {
        get { return GetEntry(Key16, 0, 0); }
        set { SetEntry(Key16, value); }
    }

    public int Style
    {
        get { return GetEntry(Key15, 0, 0); }
        set { SetEntry(Key15, value); }
    }

    public int Slant
    {
        get { return GetEntry(Key17, 0, 0); }
        set { SetEntry(Key17, value); }
    }

    /// <summary>
    /// Size and SizeDefault share Key18 as slots 0 and 1 of a two-item list. Setting SizeDefault to
    /// 12 on an empty store makes [0, 12], so Size then reads 0.
    /// </summary>
    public int SizeDefault
    {
        get { return GetEntry(Key18, 1, 0); }
        set { SetEntry(Key18, value, 1, 2); }
    }

    public int Size
    {
        get { return GetEntry(Key18, 0, 0); }
        set { SetEntry(Key18, value, 0, 2); }
    }

    /// <summary>
    /// Gets a value indicating whether the layout entry is set.
    /// </summary>
    public bool HasLayout
    {
        get
        {
            // Only the presence of the key is tested; its list content is not read.
            return _toneReproductionCurves.ContainsKey(Key1230);
        }
    }

    public int Spacing
    {
        get { return GetEntry(Key19, 0, 0); }
        set { SetEntry(Key19, value); }
    }

    public int Offset
    {
        get { return GetEntry(Key1236, 0, 0); }
        set { SetEntry(Key1236, value); }
    }

    public int Length
    {
        get { return GetEntry(Key1237, 0, 0); }
        set { SetEntry(Key1237, value); }
    }

    #endregion

    #region Methods

    public int GetLength()
    {
        // Each call serializes the whole store again, so the cost grows with its content.
        return Serialize().Length;
    }

    public byte[] Serialize()
    {
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
        {
            OutputWriter writer = new OutputWriter(stream);
            WriteTo(writer);
            return stream.ToArray();
        }
    }

    public void WriteTo(OutputWriter writer)
    {
        PropertySerializer.wef(writer, this);
    }

    public void ClearWeight()
    {
        RemoveEntry(Key16);
    }

    public void ClearStyle()
    {
        RemoveEntry(Key15);
    }

    public void ClearSize()
    {
        // Removing Key18 clears both Size and SizeDefault at once.
        RemoveEntry(Key18);
    }

    public void ClearSpacing()
    {
        RemoveEntry(Key19);
    }

    private int GetEntry(int type, int index, int j)
    {
        // Stored values must be ArrayLists holding ints, or the casts throw InvalidCastException.
        // The default j is returned only when the key is absent.
        ArrayList table = (ArrayList)_toneReproductionCurves[type];
        if (table == null)
        {
            return j;
        }
        else
        {
            return (int)table[index];
        }
    }

    private void CreateEntry(int type, int sizeJ)
    {
        // Because the list is built from a new int array, it starts with sizeJ zero values.
        ArrayList table = new ArrayList(new int[sizeJ]);
        _toneReproductionCurves[type] = table;
    }

    private void RemoveEntry(int type)
    {
        _toneReproductionCurves.Remove(type);
    }

    /// <summary>
    /// Sets a value of an entry, creating the entry when missing.
    /// </summary>
    /// <param name="type">Entry type.</param>
    /// <param name="value">Value.</param>
    /// <param name="index">Index.</param>
    /// <param name="sizeJ">Size of a new entry.</param>
    private void SetEntry(int type, int value, int index, int sizeJ)
    {
        // An existing list is reused as it is, so it must already be longer than index. A one-item
        // list under Key18 makes setting SizeDefault throw ArgumentOutOfRangeException.
        if (!_toneReproductionCurves.ContainsKey(type))
        {
            CreateEntry(type, sizeJ);
        }

        ArrayList table = (ArrayList)_toneReproductionCurves[type];
        table[index] = value;
    }

    private void SetEntry(int type, int value)
    {
        SetEntry(type, value, 0, 1);
    }

    #endregion
}
