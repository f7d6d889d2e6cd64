using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using LanvoDex.IO;
using LanvoDex.Widget;

/// <summary>
/// Represents an array of PDF objects.
/// </summary>
internal class PdfArray : PdfObject2, IEnumerable, IPdfChangeTracker
{
    #region Constants

    /// <summary>
    /// Array Delimiter.
    /// </summary>
    public const string ArrayStart = "[";
    public const string ArrayEnd = "]";

    #endregion

    #region Fields

    /// <summary>
    /// The array itself.
    /// </summary>
    private List<PdfObject2> m_elements;
    /// <summary>
    /// Describes whether current PDF object's top level parent is changed or not.
    /// </summary>
    private bool m_isChanged;
    /// <summary>
    /// Describes whether current PDF object is saved into cross-reference table or not.
    /// </summary>
    private PrimitiveStatus m_status;
    /// <summary>
    /// Describes whether current PDF object had a reference in the source document
    /// (essencial for correct appending).
    /// </summary>
    private bool m_isSaving;
    /// <summary>
    /// Object number of the object.
    /// </summary>
    private int m_position;

    #endregion

    #region Indexators

    /// <summary>
    /// Gets a PdfObject2 at the specified index.
    /// </summary>
    /// <param name="index">Index of the element to get.</param>
    internal PdfObject2 this[int index]
    {
        get
        {
            if (index < 0 || index >= GetCount())
                throw new ArgumentOutOfRangeException("index", "index");

            return m_elements[index];
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the number of elements contained in PdfArray.
    /// </summary>
    internal int GetCount()
    {
        return m_elements.Count;
    }

    /// <summary>
    /// Gets the list of elements.
    /// </summary>
    internal List<PdfObject2> GetElements()
    {
        return m_elements;
    }

    /// <summary>
    /// Gets and sets whether the primitive object was saved in cross-reference table.
    /// </summary>
    public PrimitiveStatus Status
    {
        get
        {
            return m_status;
        }
        set
        {
            m_status = value;
        }
    }

    /// <summary>
    /// Gets and sets whether the object had a reference in the source document.
    /// </summary>
    public bool IsIndirect
    {
        get
        {
            return m_isSaving;
        }
        set
        {
            m_isSaving = value;
        }
    }


    /// <summary>
    /// Gets and sets the object number of the object.
    /// </summary>
    public int ObjectNumber
    {
        get
        {
            return m_position;
        }
        set
        {
            m_position = value;
        }
    }


    #endregion
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the PdfArray class.
    /// </summary>
    internal PdfArray()
    {
        m_elements = new List<PdfObject2>();
    }

    /// <summary>
    /// Initializes a new instance of the PdfArray class.
    /// </summary>
    /// <param name="array">An array to convert to PdfArray.</param>
    internal PdfArray(PdfArray array)
    {
        m_elements = new List<PdfObject2>(array.m_elements);
    }

    /// <summary>
    /// Initializes a new instance of the PdfArray class.
    /// </summary>
    /// <param name="ar_nums">Numbers of the array.</param>
    internal PdfArray(int[] ar_nums) 
        : this()
    {
        foreach (int value in ar_nums)
            Add(new PdfNumber(value));
    }

    /// <summary>
    /// Initializes a new instance of the PdfArray class.
    /// </summary>
    /// <param name="ar_nums">Numbers of the array.</param>
    internal PdfArray(float[] ar_nums)
        : this()
    {
        foreach (float value in ar_nums)
            Add(new PdfNumber(value));
    }

    /// <summary>
    /// Initializes a new instance of the PdfArray class.
    /// </summary>
    /// <param name="ar_nums">Numbers of the array.</param>
    internal PdfArray(double[] ar_nums)
        : this()
    {
        foreach (double value in ar_nums)
            Add(new PdfNumber(value));
    }

    #endregion

    #region Create rectangle

    /// <summary>
    /// Converts specified RectangleF to PdfArray with float values.
    /// </summary>
    /// <returns>New PdfArray object.</returns>
    public static PdfArray FromRectangle(RectangleF rect)
    {
        float[] ar_nums = new float[] { rect.Left, rect.Top, rect.Right, rect.Bottom };
        PdfArray array = new PdfArray(ar_nums);
        return array;
    }

    /// <summary>
    /// Converts specified Rectangle to PdfArray with int values.
    /// </summary>
    /// <returns>New PdfArray object.</returns>
    public static PdfArray FromRectangle(Rectangle rect)
    {
        int[] ar_nums = new int[] { rect.Left, rect.Top, rect.Right, rect.Bottom };

        PdfArray array = new PdfArray(ar_nums);
        return array;
    }
    #endregion

    #region PdfObject2 members

    /// <summary>
    /// Adds the specified element to the array.
    /// </summary>
    /// <param name="element">PDF object to add to the array.</param>
    internal void Add(PdfObject2 element)
    {
        if (element == null)
            throw new ArgumentNullException("element");

        m_elements.Add(element);

        MarkModified();
    }

    /// <summary>
    /// Adds multiple items to the contained array.
    /// </summary>
    /// <param name="items">Items to add.</param>
    internal void Add(params PdfObject2[] items)
    {
        if (items.Length > 0)
        {
            foreach (PdfObject2 item in items)
            {
                if (item == null)
                    throw new ArgumentNullException("items");
                m_elements.Add(item);
            }
            MarkModified();
        }
    }

    /// <summary>
    /// Determines whether an element is in the array.
    /// </summary>
    /// <param name="element"> The object to locate in the array.</param>
    /// <returns>true if element is found in the array; otherwise, false.</returns>
    internal bool Contains(PdfObject2 element)
    {
        return m_elements.Contains(element);
    }

    /// <summary>
    /// Inserts an element into the array at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index at which element should be inserted.</param>
    /// <param name="element">The object to insert.</param>
    internal void Insert(int index, PdfObject2 element)
    {
        m_elements.Insert(index, element);
        MarkModified();
    }


    /// <summary>
    /// Searches for the specified element and returns the zero-based index of the first occurrence within the PdfArray.
    /// </summary>
    /// <returns>The zero-based index of the first occurrence of element within the entire PdfArray, if found; otherwise, -1.</returns>
    internal int IndexOf(PdfObject2 element)
    {
        return m_elements.IndexOf(element);
    }

    /// <summary>
    /// Removes the specified element from the array.
    /// </summary>
    /// <param name="element"> The object to remove from the array.</param>
    internal void Remove(PdfObject2 element)
    {
        if (element == null)
            throw new ArgumentNullException("element");

        m_elements.Remove(element);

        MarkModified();
    }

    /// <summary>
    /// Reorders the elements by the specified indices and removes the elements not referred to.
    /// </summary>
    /// <param name="items">Indices of the elements in the new order.</param>
    internal void ReArrange(int[] items)
    {
        int length = items.Length;

        PdfReference[] references = new PdfReference[GetCount()];
        int[] used = new int[GetCount()];

        for (int i = 0; i < GetCount(); i++)
        {
            references[i] = m_elements[i] as PdfReference;
        }

        if (length > GetCount())
        {
            for (int i = 0; i < GetCount(); i++)
            {
                m_elements[i] = references[items[i]];
                used[items[i]] = 1;
            }
        }
        else if (PdfPageCollection.ReorderCount == 0)
        {
            for (int i = 0; i < length; i++)
            {
                m_elements[i] = references[items[i]];
                used[items[i]] = 1;
            }
        }
        else
        {
            for (int i = 0; i < PdfPageCollection.ReorderCount; i++)
            {
                m_elements[i] = references[items[i]];
                used[items[i]] = 1;
            }
        }

        if (GetCount() != length)
        {
            int removeCount = PdfPageCollection.TrimMode != 1
                ? PdfPageCollection.TrimCount
                : PdfPageCollection.AlternateTrimCount;

            for (int i = 0; i < removeCount; i++)
            {
                if (used[i] == 0)
                {
                    if (PdfPageCollection.ReorderCount == 0)
                        RemoveAt(length);
                    else
                        RemoveAt(PdfPageCollection.ReorderCount);
                }
            }
        }

        MarkModified();
    }

    internal void RemoveAt(int index)
    {
        m_elements.RemoveAt(index);
        MarkModified();
    }

    internal void Clear()
    {
        m_elements.Clear();
        MarkModified();
    }

    /// <summary>
    /// Represents the rectangle in array
    /// </summary>
    /// <returns></returns>
    public RectangleF ToRectangle()
    {
        if (GetCount() < 4)
            throw new InvalidOperationException("Only PdfArray with four elements can be converted into a RectangleF");

        float x11 = GetPdfNumber(0).FloatValue;
        float y11 = GetPdfNumber(1).FloatValue;
        float x12 = GetPdfNumber(2).FloatValue;
        float y12 = GetPdfNumber(3).FloatValue;

        float x1Min = Math.Min(x11, x12);
        float y1Min = Math.Min(y11, y12);

        float width = Math.Abs(x11 - x12);
        float height = Math.Abs(y11 - y12);

        RectangleF rect = new RectangleF(x1Min, y1Min, width, height);
        return rect;
    }

    /// <summary>
    /// Converts PdfArray to int array.
    /// </summary>
    /// <returns>New int array, which is element of the current PdfArray, 
    /// or null if one of the element isn't a PdfNumber type.</returns>
    public int[] ToIntArray()
    {
        List<int> result = new List<int>();
        foreach (PdfObject2 item in this)
        {
            if (item is PdfNumber)
                result.Add((item as PdfNumber).IntValue);
            else
                return null;
        }
        return result.ToArray();
    }

    /// <summary>
    /// Saves the element to the specified writer.
    /// </summary>
    /// <param name="writer">Writer.</param>
    public virtual void Save(IPdfWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        writer.Write(ArrayStart);

        int count = GetCount();
        for (int i = 0; i < count; i++)
        {
            this[i].Save(writer);

            if (i + 1 != count)
                writer.Write(" ");
        }

        writer.Write(ArrayEnd);
    }

    #endregion

    #region IEnumerable members
    /// <summary>
    /// Returns an enumerator that iterates the collection.
    /// </summary>
    /// <returns>IEnumerator object.</returns>
    public IEnumerator GetEnumerator()
    {
        return m_elements.GetEnumerator();
    }

    #endregion

    #region Helper methods
    /// <summary>
    /// Sets Changed flag.
    /// </summary>
    public void MarkModified()
    {
        m_isChanged = true;
    }

    #endregion

    #region IPdfChangeTracker members
    public bool IsModified
    {
        get
        {
            return m_isChanged;
        }
    }

    /// <summary>
    /// Clears the Changed flag when the specified object is a dictionary or this array.
    /// </summary>
    public void ResetModified(object clonedObject)
    {
        if (clonedObject is PdfDictionary2 || clonedObject == (object)this)
            m_isChanged = false;
    }

    #endregion
    #region Helper methods

    /// <summary>
    /// Provides error-handling mechanism.
    /// </summary>
    /// <param name="index">Number of the element in the array.</param>
    /// <returns>Retrieved value.</returns>
    private PdfNumber GetPdfNumber(int index)
    {
        PdfNumber primitive = this[index] as PdfNumber;
        if (primitive == null)
        {

            throw new InvalidOperationException();
        }
        return primitive;
    }
    #endregion
}
