using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.IO;
using LanvoDex.Widget;

/// <summary>
/// Represents a PDF array object.
/// </summary>
internal class PdfArray : PdfObject, IEnumerable, IFlagHolder
{

	#region Fields
	/// <summary>
	/// Constant for currentChar '['
	/// </summary>
	public const string ArrayStart = "[";
	/// <summary>
	/// Constant for currentChar ']'
	/// </summary>
	public const string ArrayEnd = "]";
    /// <summary>
    /// Array that stores all objects. 
    /// </summary>
	private List<PdfObject> m_objects;
    /// <summary>
    /// Indicates if array was changed.
    /// </summary>
    private bool m_bChanged;
    /// <summary>
    /// Status that indicates that PdfArray is a part of indirect object and stores current object status.
    /// </summary>
    private PrimitiveStatus m_status;
    /// <summary>
    /// Indicates if instance is indirect.
    /// </summary>
    private bool m_isNew;
    /// <summary>
    /// Index of PdfArray in global objects collection.
    /// </summary>
    private int m_position;

	#endregion

	#region Properties
    /// <summary>
    /// Gets array item by specified index.
    /// </summary>
	internal PdfObject GetItem(int index)
	{
		// Range checking
		if ( index < 0 || index >= GetCount() )
			throw new ArgumentOutOfRangeException("Index", ErrorMessages.ParameterOutOfRangeException );
        return m_objects[index];
	}

    /// <summary>
    /// Gets Array items count.
    /// </summary>
	internal int GetCount()
	{
		return m_objects.Count;
	}

	/// <summary>
	/// Gets array items.
	/// </summary>
	internal List<PdfObject> GetItems()
	{
		return m_objects;
	}

    public PrimitiveStatus Status
    {
        get
        {
            return this.m_status;
        }
        set
        {
            this.m_status = value;
        }
    }

    public bool GetFixed()
    {
        return this.m_isNew;
    }

    public void SetFixed(bool value)
    {
        this.m_isNew = value;
    }

    public int GetOrder()
    {
        return this.m_position;
    }

    public void SetOrder(int value)
    {
        this.m_position = value;
    }

	#endregion

	#region Constructors

	/// <summary>
	/// Default constructor.
	/// </summary>
	internal PdfArray()
	{
		m_objects = new List<PdfObject>();
	}

	

    /// <summary>
    /// Creates an array holding the items of another array.
    /// </summary>
    /// <param name="clonedArray">Array to copy the items from.</param>
    internal PdfArray(PdfArray clonedArray)
    {
        m_objects = new List<PdfObject>(clonedArray.m_objects);
    }

	/// <summary>
	/// Converts from an array of integers.
	/// </summary>
	/// <param name="ints">Array of integers.</param>
	internal PdfArray(int[] ints) : this()
	{
        foreach (int i in ints)
        {
            PdfNumber n = new PdfNumber(i);
            this.Add( n );
        }
	}

	/// <summary>
    /// Converts from an array of floats.
	/// </summary>
    /// <param name="floats">Array of floats.</param>
	internal PdfArray(float[] floats) : this()
	{
        foreach( float d in floats )
        {
            PdfNumber n = new PdfNumber( d );
            this.Add( n );
        }
	}

	/// <summary>
    /// Converts from an array of double.
	/// </summary>
    /// <param name="doubles">Array of double.</param>
	internal PdfArray(double[] doubles) : this()
	{
        foreach( double d in doubles )
        {
            PdfNumber n = new PdfNumber( d );
            this.Add( n );
        }
	}

	#endregion

	#region Methods

    /// <summary>
    /// Converts <see cref="RectangleF"/> to the PDF array.
    /// </summary>
    /// <param name="rectangle"><see cref="RectangleF"/> object.</param>
	public static PdfArray FromRectangle(RectangleF rectangle)
	{
        float[] array = new float[4] { rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom };
		PdfArray pdfArray = new PdfArray( array );
		return pdfArray;
	}

    /// <summary>
    /// Converts <see cref="Rectangle"/> to the PDF array.
    /// </summary>
    /// <param name="rectangle"><see cref="Rectangle"/> object.</param>
    public static PdfArray FromRectangle(Rectangle rectangle)
    {
        int[] array = new int[4] { rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom };
        PdfArray pdfArray = new PdfArray(array);
        return pdfArray;
    }

    /// <summary>
    /// Adds elements to the array.
    /// </summary>
    /// <param name="element">New element to be added.</param>
    internal void Add(PdfObject element)
    {
        if( element == null )
            throw new ArgumentNullException( ErrorMessages.ParameterOutOfNullException );
        this.m_objects.Add( element );
        MarkModified();
    }
    /// <summary>
    /// Adds elements to the array.
    /// </summary>
    /// <param name="elements">New element(s) to be added.</param>
    internal void Add(params PdfObject[] elements)
    {
        if( elements.Length > 0 )
        {
            foreach(PdfObject element in elements )
            {
                if(element == null )
                    throw new ArgumentNullException( ErrorMessages.ParameterOutOfNullException );
                this.m_objects.Add( element );
            }
            MarkModified();
        }
    }
    /// <summary>
    /// Looks up if array contain this item.
    /// </summary>
    /// <param name="element">PdfObject Object.</param>
    /// <returns>Contain value or not.</returns>
    internal bool Contains(PdfObject element)
    {
        return this.m_objects.Contains( element );
    }
	/// <summary>
    /// Inserts the specified <see cref="PdfObject"/> element at a specified index within the Array.
    /// </summary>
    /// <param name="index">The zero-based index at which element must be inserted.</param>
    /// <param name="item"><see cref="PdfObject"/> to insert.</param>
    internal void Insert( int index, PdfObject item )
    {
        this.m_objects.Insert( index, item );
        MarkModified();
    }

    /// <summary>
    /// Gets the position of <see cref="PdfObject"/> element in Array.
    /// </summary>
    /// <param name="element"><see cref="PdfObject"/></param>
    /// <returns>The zero-based position of <see cref="PdfObject"/> element. If the element is not exist returns -1.</returns>
    internal int IndexOf(PdfObject element)
    {
        return this.m_objects.IndexOf( element );
    }

    /// <summary>
	/// Removes a specific <see cref="PdfObject"></see> item from the Array.
    /// </summary>
    /// <param name="item"><see cref="PdfObject"/>.</param>
    internal void Remove( PdfObject item )
    {
        if ( item == null )
            throw new ArgumentNullException("item");
        this.m_objects.Remove( item );
        MarkModified();
    }
	/// <summary>
	/// Rearranges the array items in the specified order.
	/// </summary>
	/// <param name="order">Indices of the items in their new order.</param>
    internal void Reorder(int[] order)
    {
        int length = order.Length;
        IndirectReference[] references = new IndirectReference[GetCount()];
        int[] used = new int[GetCount()];
        for (int i = 0; i < GetCount(); i++)
        {
            references[i] = m_objects[i] as IndirectReference;
        }

        if (length > GetCount())
        {
            for (int i = 0; i < GetCount(); i++)
            {
                m_objects[i] = references[order[i]];
                used[order[i]] = 1;
            }
        }
        else if (PdfPageCollection.cnb == 0)
        {
            for (int i = 0; i < length; i++)
            {
                m_objects[i] = references[order[i]];
                used[order[i]] = 1;
            }
        }
        else
        {
            for (int i = 0; i < PdfPageCollection.cnb; i++)
            {
                m_objects[i] = references[order[i]];
                used[order[i]] = 1;
            }
        }

        if (GetCount() != length)
        {
            int limit = PdfPageCollection.cne != 1 ? PdfPageCollection.cnc : PdfPageCollection.cnd;
            for (int i = 0; i < limit; i++)
            {
                if (used[i] == 0)
                {
                    if (PdfPageCollection.cnb == 0)
                    {
                        RemoveAt(length);
                    }
                    else
                    {
                        RemoveAt(PdfPageCollection.cnb);
                    }
                }
            }
        }

        MarkModified();

    }

	/// <summary>
	/// Remove all objects from array.
	/// </summary>
    internal void Clear()
    {
        this.m_objects.Clear();
        MarkModified();
    }
	/// <summary>
	/// Removes the <see cref="PdfObject"/> item from the array at specified index.
	/// </summary>
	/// <param name="index">Index of array item which must be removed.</param>
	internal void RemoveAt(int index)
	{
		this.m_objects.RemoveAt(index);
        MarkModified();
	}

    /// <summary>
    /// Returns the rectangle spanned by the two corner points stored in the array.
    /// </summary>
    public RectangleF GetBounds()
    {
        if (this.GetCount() < 4)
        {
            throw new InvalidOperationException("A given array does not contain enough values for a rectangle.");
        }
        PdfNumber number = this.GetAsNumber(0);
        float x0 = number.FloatValue;
        number = this.GetAsNumber(1);
        float y0 = number.FloatValue;
        number = this.GetAsNumber(2);
        float x1 = number.FloatValue;
        number = this.GetAsNumber(3);
        float y1 = number.FloatValue;
        float x = Math.Min(x0, x1);
        float y = Math.Min(y0, y1);
        float width = Math.Abs(x0 - x1);
        float height = Math.Abs(y0 - y1);
        RectangleF result = new RectangleF(x, y, width, height);
        return result;
    }


	/// <summary>
	/// Converts an array of <see cref="PdfObject"/> objects to an array of integers.
	/// </summary>
    /// <returns>An array of integers, or null if the conversion fails.</returns>
	public int[] ToIntArray()
	{
        List<int> numbers = new List<int>();
        if( this.GetCount() >= 0 )
        {
            foreach( object element in this )
            {
			if( element is PdfNumber )
            numbers.Add((element as PdfNumber).IntValue);
            else
                return null;
            }
        return numbers.ToArray();
        }
        return null;
	}


    /// <summary>
    /// Writes the array to the specified writer.
    /// </summary>
    /// <param name="writer">Writer that receives the array.</param>
    public virtual void Save(IDocumentStream writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        writer.Write(ArrayStart);
        int count = this.GetCount();
        for (int i = 0; i < count; i++)
        {
            this.GetItem(i).Save(writer);
            if (i + 1 != count)
                writer.Write(WhiteSpace);
        }
        writer.Write(ArrayEnd);
    }

	#endregion

    #region IEnumerable Members

    public IEnumerator GetEnumerator()
    {
        return this.m_objects.GetEnumerator();
    }

    #endregion

    #region Change Tracking

    /// <summary>
    /// Marks current array as changed.
    /// </summary>
    public void MarkModified()
    {
        this.m_bChanged = true;
    }

    #endregion

    #region IFlagHolder Members
    /// <summary>
    /// Gets whether the array was changed.
    /// </summary>
    public bool GetFlag()
    {
        return this.m_bChanged;
    }

    /// <summary>
    /// Resets the changed state when called for the owning document or for the array itself.
    /// </summary>
    /// <param name="obj">Document or array that resets the state.</param>
    public void SetFlag(object obj)
    {
        if (obj is PdfDocument || obj == this)
        {
            this.m_bChanged = false;
        }
    }

    #endregion

    #region Helper Methods
    /// <summary>
    /// Gets the item at the specified index as a number.
    /// </summary>
    /// <param name="index">Index of the item.</param>
    /// <returns>The item as <see cref="PdfNumber"/>.</returns>
    private PdfNumber GetAsNumber(int index)
    {
        PdfNumber number = this.GetItem(index) as PdfNumber;
        if( number == null )
            throw new InvalidOperationException( ErrorMessages.ParameterOutOfRange );
        return number;
    }
    #endregion
}
