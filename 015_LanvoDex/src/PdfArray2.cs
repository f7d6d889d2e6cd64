/*
 * PdfArray2 keeps an ordered list of IEnabledState items and writes them as a bracketed,
 * space-separated list through an IStreamSource. Every mutating method sets a modified flag
 * through MarkModified, which IsFlagged reports and Visit clears. The numeric constructors and
 * FromRectangle wrap each value in a PdfNumber, and ToRectangle reads the first four back. Reorder
 * relies on static counters of PdfPageCollection to decide how many slots it rewrites and how many
 * trailing items it drops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.IO;
using LanvoDex.Widget;

internal partial class PdfArray2 : IEnabledState, IEnumerable, IFlagged
{
	#region Constructors

	internal PdfArray2()
	{
		this.elements = new List<IEnabledState>();
	}

	internal PdfArray2(PdfArray2 arr)
	{
		// The new list holds the same item references, and the flags, status and revision start at
		// their defaults rather than being copied.
		this.elements = new List<IEnabledState>(arr.elements);
	}

	/// <summary>
	/// Items go through Add, so a non-empty input leaves the new array flagged as modified, while
	/// an empty one leaves it unflagged.
	/// </summary>
	internal PdfArray2(int[] numbers) : this()
	{
		foreach (int number in numbers)
			this.Add(new PdfNumber(number));
	}

	internal PdfArray2(float[] numbers) : this()
	{
		foreach (float number in numbers)
			this.Add(new PdfNumber(number));
	}

	internal PdfArray2(double[] numbers) : this()
	{
		foreach (double number in numbers)
			this.Add(new PdfNumber(number));
	}

	/// <summary>
	/// Values are stored in the order Left, Top, Right, Bottom, so a rectangle at (10, 20) with
	/// size 30 by 40 becomes [10 20 40 60].
	/// </summary>
	public static PdfArray2 FromRectangle(RectangleF rect)
	{
		float[] floats = new float[]
		{
			rect.Left,
			rect.Top,
			rect.Right,
			rect.Bottom
		};
		PdfArray2 array = new PdfArray2(floats);
		return array;
	}

	public static PdfArray2 FromRectangle(Rectangle rect)
	{
		int[] ints = new int[] 
		{
			rect.Left,
			rect.Top,
			rect.Right,
			rect.Bottom
		};
		PdfArray2 array = new PdfArray2(ints);
		return array;
	}

	#endregion

	#region Properties

	internal IEnabledState this[int index]
	{
		get
		{
			if (index < 0 || index >= this.ItemCount)
				throw new ArgumentOutOfRangeException("index", "The index is out of range.");

			return this.elements[index];
		}
	}

	internal int ItemCount
	{
		get
		{
			return this.elements.Count;
		}
	}

	/// <summary>
	/// This returns the live list, so changes made through it do not call MarkModified.
	/// </summary>
	internal List<IEnabledState> GetItemList()
	{
		return this.elements;
	}

	public PrimitiveStatus Status
	{
		get
		{
			return this.status;
		}
		set
		{
			this.status = value;
		}
	}

	public bool Flag
	{
		get
		{
			return this.isFixed;
		}
	}

	public void SetFixed(bool value)
	{
		this.isFixed = value;
	}

	public int Revision
	{
		get
		{
			return this.revision;
		}
		set
		{
			this.revision = value;
		}
	}

	#endregion

	#region Methods
	internal void Add(IEnabledState primitive)
	{
		if (primitive == null)
			throw new ArgumentNullException("primitive");

		this.elements.Add(primitive);
		this.MarkModified();
	}

	/// <summary>
	/// Items before a null one remain added, but the throw comes before MarkModified. An empty
	/// argument leaves the flag unchanged.
	/// </summary>
	internal void Add(params IEnabledState[] primitives)
	{
		foreach (IEnabledState p in primitives)
		{
			if (p == null)
				throw new ArgumentNullException("primitives");

			this.elements.Add(p);
		}

		if (primitives.Length > 0)
			MarkModified();
	}

	internal bool Contains(IEnabledState primitive)
	{
		return this.elements.Contains(primitive);
	}

	internal void Insert(int index, IEnabledState primitive)
	{
		this.elements.Insert(index, primitive);
		this.MarkModified();
	}

	internal int IndexOf(IEnabledState primitive)
	{
		return this.elements.IndexOf(primitive);
	}

	/// <summary>
	/// The array is marked modified even when the item was not present.
	/// </summary>
	internal void Remove(IEnabledState primitive)
	{
		if (primitive == null)
			throw new ArgumentNullException("primitive");
		this.elements.Remove(primitive);
		this.MarkModified();
	}

	/// <summary>
	/// Element i takes the old element at indices[i]. Items that are not IndirectObjectEntry become
	/// null in the snapshot. The nums array records which old positions were used.
	/// </summary>
	internal void Reorder(int[] indices)
	{
		int length = indices.Length;
		IndirectObjectEntry[] arrDictionar = new IndirectObjectEntry[this.ItemCount];
		int[] nums = new int[this.ItemCount];
		for (int i = 0; i < this.ItemCount; i++)
			arrDictionar[i] = this.elements[i] as IndirectObjectEntry;

		if (length > this.ItemCount)
		{
			for (int i = 0; i < this.ItemCount; i++)
			{
				this.elements[i] = arrDictionar[indices[i]];
				nums[indices[i]] = 1;
			}
		}
		else if (PdfPageCollection.KeptPageCount == 0)
		{
			for (int i = 0; i < length; i++)
			{
				this.elements[i] = arrDictionar[indices[i]];
				nums[indices[i]] = 1;
			}
		}
		else
		{
			for (int i = 0; i < PdfPageCollection.KeptPageCount; i++)
			{
				this.elements[i] = arrDictionar[indices[i]];
				nums[indices[i]] = 1;
			}
		}

		// For each unused old position below the limit, one item is removed just past the
		// rewritten prefix. For example, with four items, indices {2, 0}, KeptPageCount 0 and a
		// limit of 4, positions 1 and 3 are unused, so two RemoveAt(2) calls leave [old2, old0].
		if (this.ItemCount != length)
		{
			// The limit is OriginalPageCount when CountMode is 1, and PageCount otherwise.
			int limit = PdfPageCollection.CountMode != 1 ? PdfPageCollection.PageCount : PdfPageCollection.OriginalPageCount;
			for (int i = 0; i < limit; i++)
			{
				if (nums[i] != 0)
					continue;

				if (PdfPageCollection.KeptPageCount == 0)
					this.RemoveAt(length);
				else
					this.RemoveAt(PdfPageCollection.KeptPageCount);
			}
		}

		this.MarkModified();
	}

	internal void RemoveAt(int index)
	{
		this.elements.RemoveAt(index);
		this.MarkModified();
	}

	internal void Clear()
	{
		this.elements.Clear();
		this.MarkModified();
	}

	public RectangleF ToRectangle()
	{
		if (ItemCount < 4)
			throw new InvalidOperationException("The array does not contain a proper rectangle.");

		PdfNumber pNum = this.GetNumber(0);
		float left = pNum.FloatValue;
		pNum = this.GetNumber(1);
		float top = pNum.FloatValue;
		pNum = this.GetNumber(2);
		float right = pNum.FloatValue;
		pNum = this.GetNumber(3);
		float bottom = pNum.FloatValue;

		// Sanity check.
		float x = Math.Min(left, right);
		float y = Math.Min(top, bottom);
		float width = Math.Abs(left - right);
		float height = Math.Abs(top - bottom);

		RectangleF rect = new RectangleF(x, y, width, height);
		return rect;
	}

	/// <summary>
	/// An empty array is written as "[]". Writing does not clear the modified flag.
	/// </summary>
	public virtual void ApplyStatus(IStreamSource writer)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		writer.Write(OpenBracket);
		for (int i = 0, count = this.ItemCount; i < count; i++)
		{
			this[i].Save(writer);
			if (i + 1 != count)
				writer.Write(" ");
		}

		writer.Write(CloseBracket);
	}

	public IEnumerator GetEnumerator()
	{
		return this.elements.GetEnumerator();
	}

	public void MarkModified()
	{
		this.isSaving = true;
	}

	public bool IsFlagged
	{
		get
		{
			return this.isSaving;
		}
	}

	/// <summary>
	/// Any other object leaves the modified flag as it is.
	/// </summary>
	public void Visit(object primitive)
	{
		if (primitive is StreamObject || primitive == this)
			this.isSaving = false;
	}

	private PdfNumber GetNumber(int index)
	{
		PdfNumber number = this[index] as PdfNumber;
		if (number == null)
			throw new InvalidOperationException("The array item is not a number.");

		return number;
	}
	#endregion

	#region Fileds
	public const string OpenBracket = "[";
	public const string CloseBracket = "]";
	private List<IEnabledState> elements;
	/// <summary>
	/// This is the modified flag, set by every mutation and exposed through IsFlagged.
	/// </summary>
	private bool isSaving;
	private PrimitiveStatus status;
	private bool isFixed;
	private int revision;
	#endregion
}
