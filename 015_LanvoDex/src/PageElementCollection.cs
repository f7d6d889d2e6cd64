/*
 * Groups element entries into one leaf layout element whose geometry and style come from its
 * members. Adding an entry marks the group dirty, and the Origin, Bounds, Center, Width, Height
 * and Style getters then rebuild every cached value at once through Recalculate. It offers two
 * independent traversals: IEnumerator state held in one shared field, which needs Reset before
 * MoveNext or Current, and an IElementList cursor, which needs MoveFirst before the other cursor
 * members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class PageElementCollection : LayoutElement, IEnumerator, IElementList, IEnumerable
{
	/// <summary>
	/// Set by MarkDirty whenever an entry is added and cleared by Recalculate; it guards all the
	/// cached fields below.
	/// </summary>
	private bool dirty;
	private ElementLine items;
	private RectangleF bounds;
	private PointF origin;
	private float width;
	private FontStyle style;
	private PointF center;
	private float height;
	/// <summary>
	/// Only one enumeration state exists, so every Reset restarts it for all callers.
	/// </summary>
	private IEnumerator enumerator;
	/// <summary>
	/// Cursor made by IElementList.MoveFirst and read by the other IElementList members.
	/// </summary>
	private IElementList pendingLayout;

	internal PageElementCollection()
	{
		this.items = new ElementLine();
	}

	internal PageElementCollection(ElementEntry item)
		: this()
	{
		AddItem(item);
	}

	/// <summary>
	/// Goes through AddItem, so entries already present are skipped.
	/// </summary>
	internal virtual void AppendAll(PageElementCollection other)
	{
		foreach (ElementEntry entry in other)
		{
			AddItem(entry);
		}
	}

	internal void AddItem(ElementEntry item)
	{
		// Keeps entries unique; adding an entry that is already present changes nothing and leaves
		// the cached values valid.
		if (!this.items.Contains(item))
		{
			this.items.Add(item);
			MarkDirty();
		}
	}

	internal override void Accept(ElementVisitor visitor)
	{
	}

	/// <summary>
	/// Raises the local flag before the base class does its own invalidation, so the next getter
	/// recomputes.
	/// </summary>
	internal override void MarkDirty()
	{
		this.dirty = true;
		base.MarkDirty();
	}

	public override void Reset()
	{
		this.enumerator = this.items.GetEnumerator();
	}

	void IEnumerator.Reset()
	{
		this.Reset();
	}

	public override bool MoveNext()
	{
		return this.enumerator.MoveNext();
	}

	bool IEnumerator.MoveNext()
	{
		return this.MoveNext();
	}

	/// <summary>
	/// Returns the collection itself, so the enumerator handed out shares its position with every
	/// other user.
	/// </summary>
	public override IEnumerator GetEnumerator2()
	{
		IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	void IElementList.MoveFirst()
	{
		// Each call builds a fresh cursor, discarding any earlier position.
		this.pendingLayout = this.items.CreateCursor();
		this.pendingLayout.MoveFirst();
	}

	bool IElementList.MoveNext()
	{
		return this.pendingLayout.MoveNext();
	}

	bool IElementList.MovePrevious()
	{
		return this.pendingLayout.MovePrevious();
	}

	private void Recalculate()
	{
		// The flag is cleared first, so the Bounds read further down returns the field just
		// computed instead of running Recalculate again.
		this.dirty = false;
		this.items.Sort(PageElementSortDimensionEnum.Default, false);
		this.bounds = this.ComputeBounds();
		// The height field holds whatever ComputeFillRatio returns for the new bounds, which is
		// why bounds must be set first.
		this.height = ElementGroup.ComputeFillRatio(this, this.Bounds.Width, this.Bounds.Height);
		this.width = ElementGroup.ComputeAverageValue(this);
		this.center = ElementGroup.ComputeCentroid(this);
		this.style = ElementGroup.CommonFontStyle(this);
		// After the loop origin is the last entry's origin in enumeration order; an empty group
		// keeps (0,0).
		this.origin = default(PointF);
		foreach (ElementEntry entry in this)
		{
			this.origin = entry.GetElement().Origin;
		}
	}

	private RectangleF ComputeBounds()
	{
		RectangleF result = default(RectangleF);
		foreach (ElementEntry entry in this.items)
		{
			// An empty result takes the next element's bounds as they are, and only a non-empty
			// one is unioned; (0,0,10,5) and (20,0,5,5) give (0,0,25,5).
			if (!result.IsEmpty)
			{
				result = RectangleF.Union(result, entry.GetElement().Bounds);
				continue;
			}
			result = entry.GetElement().Bounds;
		}
		return result;
	}

	private string BuildText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Sorts the stored list in place on every read, so reading Text also reorders the entries;
		// the text is joined without separators and not cached.
		this.items.Sort(PageElementSortDimensionEnum.Default, false);
		foreach (ElementEntry entry in this.items)
		{
			stringBuilder.Append(entry.GetElement().Text);
		}
		return stringBuilder.ToString();
	}

	internal override PointF Origin
	{
		get
		{
			if (this.dirty)
			{
				this.Recalculate();
			}
			return this.origin;
		}
		set
		{
			throw new InvalidOperationException("");
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			if (this.dirty)
			{
				this.Recalculate();
			}
			return this.bounds;
		}
	}

	internal override string Text
	{
		get
		{
			return this.BuildText();
		}
	}

	internal override RectangleF ClipBounds
	{
		get
		{
			// Always empty, and the setter discards the value.
			return Rectangle.Empty;
		}
		set
		{
		}
	}

	internal override PointF Center
	{
		get
		{
			if (this.dirty)
			{
				this.Recalculate();
			}
			return this.center;
		}
	}

	internal override float Width
	{
		get
		{
			if (this.dirty)
			{
				this.Recalculate();
			}
			return this.width;
		}
	}

	internal override FontStyle Style
	{
		get
		{
			if (this.dirty)
			{
				this.Recalculate();
			}
			return this.style;
		}
	}

	internal override float Height
	{
		get
		{
			if (this.dirty)
			{
				this.Recalculate();
			}
			return this.height;
		}
	}

	internal override float ComputeMeanSpacing
	{
		get
		{
			float num = 0f;
			foreach (ElementEntry entry in this)
			{
				num += entry.GetElement().ComputeMeanSpacing;
			}
			// An empty group returns 0 rather than dividing by zero; spacings 2 and 4 give 3.
			if (this.CountItems == 0)
			{
				return 0f;
			}
			return num / (float)this.CountItems;
		}
	}

	public override object Current
	{
		get
		{
			return this.enumerator.Current;
		}
	}

	ElementEntry IElementList.CurrentItem
	{
		get
		{
			return this.pendingLayout.CurrentItem;
		}
	}

	internal int CountItems
	{
		get
		{
			return this.items.GetCount();
		}
	}

	internal override bool IsLeaf
	{
		get
		{
			return true;
		}
	}

	internal override bool IsVisible
	{
		get
		{
			throw new InvalidOperationException("");
		}
	}
}
