using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.IO;
using LanvoDex.Widget;

/// <summary>
/// 	PDF array object.
/// </summary>
internal partial class PdfArray : PdfObject, IEnumerable, IModifiable
{
    #region Fields

    /// <summary> Array beginning </summary>
    public const string OpenBracket = "[";
    /// <summary> Array ending </summary>
    public const string CloseBracket = "]";

    /// <summary> PDF objects list </summary>
    private List<PdfObject> list;

    /// <summary>
    /// Whether the array has been changed
    /// </summary>
    private bool changed;

    private PrimitiveStatus status;

    private bool isIndirect;

    private int position;

    #endregion Fields

    #region Properties

    /// <summary>
    /// Provides access to the PDF objects.
    /// </summary>
    internal PdfObject this[int index]
    {
        get
        {
            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 1), PdfNamedAction.DecryptString("", 1));
            return list[index];
        }
    }

    /// <summary>
    /// Count of the array items.
    /// </summary>
    internal int Count
    {
        get
        {
            return list.Count;
        }
    }

    public PrimitiveStatus IsModified()
    {
        return status;
    }

    PrimitiveStatus PdfObject.GetStatus()
    {
        return this.IsModified();
    }

    public void SetStatus(PrimitiveStatus value)
    {
        status = value;
    }

    public bool IsIndirect
    {
        get
        {
            return isIndirect;
        }
    }

    bool PdfObject.IsModified()
    {
        return this.IsIndirect;
    }

    public void SetModified(bool value)
    {
        isIndirect = value;
    }

    public int Position
    {
        get
        {
            return position;
        }
        set
        {
            position = value;
        }
    }

    int PdfObject.GetIndex()
    {
        return this.Position;
    }

    void PdfObject.SetIndex(int index)
    {
        this.Position = index;
    }

    #endregion Properties

    #region Constructors

    /// <summary>
    /// The Default constructor.
    /// </summary>
    // The indexer and Count under the accessor names that their callers in the other folders use.
    internal PdfObject GetItem(int index) { return this[index]; }
    internal int GetCount() { return Count; }

    internal PdfArray()
    {
        list = new List<PdfObject>();
    }

    /// <summary>
    /// The Copy constructor.
    /// </summary>
    internal PdfArray(PdfArray array)
    {
        list = new List<PdfObject>(array.list);
    }

    /// <summary>
    /// A constructor that takes an array of integers.
    /// </summary>
    internal PdfArray(int[] values) : this()
    {
        foreach (int value in values)
        {
            Add(new PdfNumber(value));
        }
    }

    /// <summary>
    /// A constructor that takes an array of single-precision floating point numbers.
    /// </summary>
    internal PdfArray(float[] values) : this()
    {
        foreach (float value in values)
        {
            Add(new PdfNumber(value));
        }
    }

    /// <summary>
    /// A constructor that takes an array of double-precision floating point numbers.
    /// </summary>
    internal PdfArray(double[] values) : this()
    {
        foreach (double value in values)
        {
            Add(new PdfNumber(value));
        }
    }

    #endregion Constructors

    #region Methods

    public static PdfArray FromRectangleF(RectangleF rectangle)
    {
        float[] values = new float[] { rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom };
        PdfArray array = new PdfArray(values);
        return array;
    }

    public static PdfArray FromRectangle(Rectangle rectangle)
    {
        int[] values = new int[] { rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom };
        PdfArray array = new PdfArray(values);
        return array;
    }

    /// <summary>
    /// Adds a PDF object to the array
    /// </summary>
    internal void Add(PdfObject item)
    {
        if (item == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 9));
        list.Add(item);
        MarkDirty();
    }

    /// <summary>
    /// Adds several PDF objects to the array
    /// </summary>
    internal void AddRange(params PdfObject[] items)
    {
        foreach (PdfObject item in items)
        {
            if (item == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 11));
            list.Add(item);
        }
        if (items.Length > 0)
            MarkDirty();
    }

    /// <summary>
    /// Indicates whether the array contains a specific PDF object
    /// </summary>
    internal bool Contains(PdfObject item)
    {
        return list.Contains(item);
    }

    /// <summary>
    /// Insert a PDF object at specified index
    /// </summary>
    internal void Insert(int index, PdfObject item)
    {
        list.Insert(index, item);
        MarkDirty();
    }

    /// <summary>
    /// Determines the index of a specific item in the array
    /// </summary>
    internal int IndexOf(PdfObject item)
    {
        return list.IndexOf(item);
    }

    /// <summary>
    ///  Remove a PDF object from the array
    /// </summary>
    internal void Remove(PdfObject item)
    {
        if (item == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 9));
        list.Remove(item);
        MarkDirty();
    }

#if LANVODEX_062_UNNAMED_DECLS // Reorder: called by no compiled file; reads page-collection reorder counters (app, ReorderMode, ReorderLimit, AlternateReorderLimit) that no compiled file holds or sets
    /// <summary>
    /// Reorders the items by the given order
    /// </summary>
    internal void Reorder(int[] order)
    {
        int length = order.Length;
        PdfDictionary[] items = new PdfDictionary[Count];
        int[] used = new int[Count];

        for (int i = 0; i < Count; i++)
        {
            items[i] = list[i] as PdfDictionary;
        }

        if (length > Count)
        {
            for (int i = 0; i < Count; i++)
            {
                list[i] = items[order[i]];
                used[order[i]] = 1;
            }
        }
        else if (PdfPageCollection.app == 0)
        {
            for (int i = 0; i < length; i++)
            {
                list[i] = items[order[i]];
                used[order[i]] = 1;
            }
        }
        else
        {
            for (int i = 0; i < PdfPageCollection.app; i++)
            {
                list[i] = items[order[i]];
                used[order[i]] = 1;
            }
        }

        if (Count != length)
        {
            int limit = PdfPageCollection.ReorderMode != 1
                ? PdfPageCollection.ReorderLimit
                : PdfPageCollection.AlternateReorderLimit;
            for (int i = 0; i < limit; i++)
            {
                if (used[i] != 0)
                    continue;
                if (PdfPageCollection.app == 0)
                    RemoveAt(length);
                else
                    RemoveAt(PdfPageCollection.app);
            }
        }

        MarkDirty();
    }
#endif

    /// <summary>
    ///  Removes the PDF object at the specified index
    /// </summary>
    internal void RemoveAt(int index)
    {
        list.RemoveAt(index);
        MarkDirty();
    }

    /// <summary>
    ///  Removes all items from the array
    /// </summary>
    internal void Clear()
    {
        list.Clear();
        MarkDirty();
    }

    /// <summary>
    /// Retrieves rectangle from array
    /// </summary>
    public RectangleF ToRectangleF()
    {
        if (Count < 4)
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 2));

        PdfNumber number = GetNumber(0);
        float x1 = number.GetIndex();
        number = GetNumber(1);
        float y1 = number.GetIndex();
        number = GetNumber(2);
        float x2 = number.GetIndex();
        number = GetNumber(3);
        float y2 = number.GetIndex();

        float x = Math.Min(x1, x2);
        float y = Math.Min(y1, y2);
        float width = Math.Abs(x1 - x2);
        float height = Math.Abs(y1 - y2);
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Writes the array and its items
    /// </summary>
    /// <param name="writer">Target writer</param>
    public virtual void Accept(IPdfWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 15));

        writer.WriteName(PdfNamedAction.DecryptString("", 15));
        int count = Count;
        for (int i = 0; i < count; i++)
        {
            this[i].Accept(writer);
            if (i + 1 != count)
                writer.WriteName(PdfNamedAction.DecryptString("", 15));
        }
        writer.WriteName(PdfNamedAction.DecryptString("", 15));
    }

    #endregion Methods

    #region IEnumerable Members

    /// <summary>
    ///  Provides an enumerator of the array
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return list.GetEnumerator();
    }

    #endregion IEnumerable Members

    #region IModifiable Members

    public void MarkDirty()
    {
        changed = true;
    }

    /// <summary>
    /// Indicates whether the array has been changed
    /// </summary>
    public bool GetIndex()
    {
        return changed;
    }

    bool IModifiable.GetStatus()
    {
        return this.GetIndex();
    }

    public void SetValue(object value)
    {
        if (value is PdfNull || value == this)
            changed = false;
    }

    #endregion

    private PdfNumber GetNumber(int index)
    {
        PdfNumber number = this[index] as PdfNumber;
        if (number == null)
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 5));
        return number;
    }
}
