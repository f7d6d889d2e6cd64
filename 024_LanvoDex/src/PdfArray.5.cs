/*
 * Holds an ordered list of PDF objects and writes them out as one array. The class tracks a
 * changed flag, which every mutating method sets through MarkChanged, separately from its status,
 * dirty and version fields. The numeric constructors and FromRectangle build arrays of PdfNumber
 * values, and GetBounds reads the first four back as a normalized rectangle. Save writes each
 * element through the writer with a separator between neighbours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.IO;

internal class PdfArray : PdfObject, IEnumerable, IModifiable
{
	public const string OpenBracket = "[";

	public const string CloseBracket = "]";

	/// <summary>
	/// Elements in array order; a copied array gets its own list holding the same element objects.
	/// </summary>
	private List<PdfObject> items;

	/// <summary>
	/// Set by MarkChanged and cleared only by Equals; SetDirty does not touch it.
	/// </summary>
	private bool changed;

	private PrimitiveStatus status;

	private bool dirty;

	private int version;

	internal PdfObject this[int index]
	{
		get
		{
			int key = 5;
			// Valid indexes run from 0 to Count() - 1; anything else throws instead of reaching
			// the list.
			if (index < 0 || index >= this.Count())
			{
				throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("ofqely@{`W:klpfU{FzkwwK@", key), LanvoDex.Actions.PdfNamedAction.b("ofqely@{`W:klpfU{FzkwwK@", key));
			}
			return this.items[index];
		}
	}

	[SpecialName]
	internal int Count()
	{
		return this.items.Count;
	}

	[SpecialName]
	internal List<PdfObject> Items()
	{
		return this.items;
	}

	[SpecialName]
	public PrimitiveStatus Status()
	{
		return this.status;
	}

	[SpecialName]
	public void Status(PrimitiveStatus value)
	{
		this.status = value;
	}

	[SpecialName]
	public bool IsDirty()
	{
		return this.dirty;
	}

	[SpecialName]
	public void SetDirty(bool value)
	{
		this.dirty = value;
	}

	[SpecialName]
	public int Version()
	{
		return this.version;
	}

	[SpecialName]
	public void Version(int value)
	{
		this.version = value;
	}

	internal PdfArray()
	{
		this.items = new List<PdfObject>();
	}

	internal PdfArray(PdfArray source)
	{
		// Only the element list is copied; changed, status, dirty and version start at their
		// defaults.
		this.items = new List<PdfObject>(source.items);
	}

	internal PdfArray(int[] values) : this()
	{
		foreach (int value in values)
		{
			this.Add(new PdfNumber(value));
		}
	}

	internal PdfArray(float[] values) : this()
	{
		foreach (float value in values)
		{
			this.Add(new PdfNumber(value));
		}
	}

	internal PdfArray(double[] values) : this()
	{
		foreach (double value in values)
		{
			this.Add(new PdfNumber(value));
		}
	}

	public static PdfArray FromRectangle(RectangleF rectangle)
	{
		// Values are stored in the order left, top, right, bottom, which GetBounds expects.
		float[] values = new float[]
		{
			rectangle.Left,
			rectangle.Top,
			rectangle.Right,
			rectangle.Bottom
		};
		PdfArray result = new PdfArray(values);
		return result;
	}

	public static PdfArray FromRectangle(Rectangle rectangle)
	{
		int[] values = new int[]
		{
			rectangle.Left,
			rectangle.Top,
			rectangle.Right,
			rectangle.Bottom
		};
		PdfArray result = new PdfArray(values);
		return result;
	}

	internal void Add(PdfObject element)
	{
		int key = 14;
		if (element == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ouklzV@|azp{fmw@mf~mum", key));
		}
		this.items.Add(element);
		this.MarkChanged();
	}

	internal void Add(params PdfObject[] elements)
	{
		int key = 4;
		// A null part way through throws after the earlier elements are already in the list, and
		// MarkChanged is then skipped.
		foreach (PdfObject element in elements)
		{
			if (element == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
			}
			this.items.Add(element);
		}
		// An empty call leaves the changed flag alone.
		if (elements.Length > 0)
		{
			this.MarkChanged();
		}
	}

	internal bool Contains(PdfObject element)
	{
		return this.items.Contains(element);
	}

	internal void Insert(int index, PdfObject element)
	{
		this.items.Insert(index, element);
		this.MarkChanged();
	}

	internal int IndexOf(PdfObject element)
	{
		return this.items.IndexOf(element);
	}

	internal void Remove(PdfObject element)
	{
		int key = 0;
		if (element == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ouklzV@|azp{fmw@mf~mum", key));
		}
		this.items.Remove(element);
		this.MarkChanged();
	}

	internal void ReorderItems(int[] order)
	{
		int length = order.Length;
		// Snapshot of the current elements taken before any slot is overwritten; an element that
		// is not a PdfReference is held as null.
		PdfReference[] references = new PdfReference[this.Count()];
		int[] used = new int[this.Count()];
		for (int i = 0; i < this.Count(); i++)
		{
			references[i] = this.items[i] as PdfReference;
		}
		// How many leading slots get refilled with references[order[i]] depends on whether order
		// is longer than the array and on PdfPageCollection.cfw; used marks each source index that
		// was placed.
		if (length > this.Count())
		{
			for (int i = 0; i < this.Count(); i++)
			{
				this.items[i] = references[order[i]];
				used[order[i]] = 1;
			}
		}
		else if (LanvoDex.Widget.PdfPageCollection.cfw == 0)
		{
			for (int i = 0; i < length; i++)
			{
				this.items[i] = references[order[i]];
				used[order[i]] = 1;
			}
		}
		else
		{
			for (int i = 0; i < LanvoDex.Widget.PdfPageCollection.cfw; i++)
			{
				this.items[i] = references[order[i]];
				used[order[i]] = 1;
			}
		}
		// With Count 4, order {2, 0} and cfw 0, slots 0 and 1 get references 2 and 0; if limit is
		// 4, unused indexes 1 and 3 each remove at index 2, leaving two elements.
		if (this.Count() != length)
		{
			int limit;
			if (LanvoDex.Widget.PdfPageCollection.cga != 1)
			{
				limit = LanvoDex.Widget.PdfPageCollection.cfx;
			}
			else
			{
				limit = LanvoDex.Widget.PdfPageCollection.cfz;
			}
			for (int i = 0; i < limit; i++)
			{
				if (used[i] == 0)
				{
					if (LanvoDex.Widget.PdfPageCollection.cfw == 0)
					{
						this.RemoveAt(length);
					}
					else
					{
						this.RemoveAt(LanvoDex.Widget.PdfPageCollection.cfw);
					}
				}
			}
		}
		this.MarkChanged();
	}

	internal void RemoveAt(int index)
	{
		this.items.RemoveAt(index);
		this.MarkChanged();
	}

	internal void Clear()
	{
		this.items.Clear();
		this.MarkChanged();
	}

	public RectangleF GetBounds()
	{
		int key = 19;
		// Needs at least four elements, and each of the first four must be a PdfNumber or
		// GetNumber throws.
		if (this.Count() < 4)
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ntrwxS}kmwL~ck^|~pw", key));
		}
		float left = this.GetNumber(0).acan();
		float top = this.GetNumber(1).acan();
		float right = this.GetNumber(2).acan();
		float bottom = this.GetNumber(3).acan();
		// Corners may come in either order: [10, 50, 30, 20] gives x 10, y 20, width 20, height
		// 30.
		float x = Math.Min(left, right);
		float y = Math.Min(top, bottom);
		float width = Math.Abs(left - right);
		float height = Math.Abs(top - bottom);
		return new RectangleF(x, y, width, height);
	}

	public virtual void Save(IPdfWriter writer)
	{
		int key = 12;
		if (writer == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ouklzg`w\\xY", key));
		}
		writer.__n4e07408562bedb8b60ce05c1(LanvoDex.Actions.PdfNamedAction.b("ouklzg`w\\xY", key));
		// A separator goes after every element but the last, so one element produces none and an
		// empty array writes only the surrounding tokens.
		int count = this.Count();
		for (int i = 0; i < count; i++)
		{
			this[i].__n4e07408562bedb8b60ce05c1(writer);
			if (i + 1 != count)
			{
				writer.__n4e07408562bedb8b60ce05c1(LanvoDex.Actions.PdfNamedAction.b("", key));
			}
		}
		writer.__n4e07408562bedb8b60ce05c1(LanvoDex.Actions.PdfNamedAction.b("ouklzg`w\\xY", key));
	}

	public IEnumerator GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	public void MarkChanged()
	{
		this.changed = true;
	}

	[SpecialName]
	public bool IsChanged()
	{
		return this.changed;
	}

	public new void Equals(object other)
	{
		// Hides object.Equals and returns nothing; it clears the changed flag when given a
		// PdfNullObject or this same array.
		if (other is PdfNullObject || other == (object)this)
		{
			this.changed = false;
		}
	}

	private PdfNumber GetNumber(int index)
	{
		int key = 5;
		// Any element that is not a PdfNumber makes the read fail rather than returning zero.
		PdfNumber number = this[index] as PdfNumber;
		if (number == null)
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("nmel:~hqfx`ceg", key));
		}
		return number;
	}
}
