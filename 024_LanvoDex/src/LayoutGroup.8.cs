/*
 * Combines layout items into one composite element whose bounds, metrics and style are derived
 * from its members. Adding an item marks the group dirty. Each geometric getter then recomputes
 * every cached value once, sorting the items and delegating the measurements to LayoutMetrics. The
 * group is its own enumerator over the items and also offers a separate IElementIterator cursor.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class LayoutGroup : ElementProcessor, IEnumerator, IElementIterator, IEnumerable
{
	private ElementList items;
	/// <summary>
	/// Cleared by Compute; the cached fields are valid only while it is false.
	/// </summary>
	private bool isDirty;
	private RectangleF bounds;
	private PointF location;
	private float width;
	private FontStyle style;
	private PointF origin;
	private float lineHeight;
	private IEnumerator enumerator;
	private IElementIterator iterator;

	internal LayoutGroup()
	{
		items = new ElementList();
	}

	internal LayoutGroup(LayoutItem A_0)
		: this()
	{
		AddItem(A_0);
	}

	internal virtual void AddRange(LayoutGroup A_0)
	{
		foreach (LayoutItem item in A_0)
		{
			AddItem(item);
		}
	}

	/// <summary>
	/// Duplicates are ignored and leave the dirty flag untouched, so re-adding an item causes no
	/// recompute.
	/// </summary>
	internal void AddItem(LayoutItem A_0)
	{
		if (items.Contains(A_0))
		{
			return;
		}
		items.Add(A_0);
		MarkDirty();
	}

	internal override void Visit(ElementVisitor A_0)
	{
	}

	internal override void MarkDirty()
	{
		isDirty = true;
		base.MarkDirty();
	}

	public override void Reset()
	{
		enumerator = items.GetEnumerator();
	}

	void IEnumerator.Reset()
	{
		Reset();
	}

	public override bool MoveNext()
	{
		return enumerator.MoveNext();
	}

	bool IEnumerator.MoveNext()
	{
		return MoveNext();
	}

	/// <summary>
	/// Returns this group itself after a Reset, so two enumerations running at once share one
	/// position.
	/// </summary>
	public override IEnumerator GetEnumerator2()
	{
		IEnumerator result = this;
		result.Reset();
		return result;
	}

	/// <summary>
	/// Start must run before HasNext, MoveNextItem or CurrentItem use this cursor.
	/// </summary>
	void IElementIterator.Start()
	{
		iterator = items.CreateIterator();
		iterator.Start();
	}

	bool IElementIterator.HasNext()
	{
		return iterator.HasNext();
	}

	bool IElementIterator.MoveNextItem()
	{
		return iterator.MoveNextItem();
	}

	private void Compute()
	{
		// Cleared first so the Bounds() calls below read the freshly computed bounds instead of
		// re-entering Compute.
		isDirty = false;
		items.Sort(PageElementSortDimensionEnum.Default, false);
		bounds = ComputeBounds();
		lineHeight = LayoutMetrics.ComputeLineHeight((IEnumerable)this, Bounds().Width, Bounds().Height);
		width = LayoutMetrics.ComputeWidth((IEnumerable)this);
		origin = LayoutMetrics.ComputeOrigin((IEnumerable)this);
		style = LayoutMetrics.ComputeStyle((IEnumerable)this);
		// Ends as the location of the last item visited, or (0,0) when the group is empty.
		location = default(PointF);
		foreach (LayoutItem item in this)
		{
			location = item.GetElement().Location();
		}
	}

	private RectangleF ComputeBounds()
	{
		RectangleF result = RectangleF.Empty;
		foreach (LayoutItem item in items)
		{
			// IsEmpty is true for zero width or height, so a flat first rectangle like (0,0,0,10)
			// is replaced by the next one, not merged.
			if (result.IsEmpty)
			{
				result = item.GetElement().Bounds();
			}
			else
			{
				result = RectangleF.Union(result, item.GetElement().Bounds());
			}
		}
		return result;
	}

	private string BuildText()
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		// Sorts the list in place on every call, because Text is not cached.
		items.Sort(PageElementSortDimensionEnum.Default, false);
		foreach (LayoutItem item in items)
		{
			builder.Append(item.GetElement().Text());
		}
		return builder.ToString();
	}

	internal override PointF Location()
	{
		if (isDirty)
		{
			Compute();
		}
		return location;
	}

	internal override void SetLocation(PointF A_0)
	{
		throw new InvalidOperationException("");
	}

	internal override RectangleF Bounds()
	{
		if (isDirty)
		{
			Compute();
		}
		return bounds;
	}

	internal override string Text()
	{
		return BuildText();
	}

	internal override PointF Origin()
	{
		if (isDirty)
		{
			Compute();
		}
		return origin;
	}

	internal override float Width()
	{
		if (isDirty)
		{
			Compute();
		}
		return width;
	}

	internal override FontStyle Style()
	{
		if (isDirty)
		{
			Compute();
		}
		return style;
	}

	internal override float LineHeight()
	{
		if (isDirty)
		{
			Compute();
		}
		return lineHeight;
	}

	internal override float AverageScale()
	{
		float total = 0.0f;
		foreach (LayoutItem item in this)
		{
			total += item.GetElement().AverageScale();
		}
		// Guards the division; for scales 1.0 and 0.5 the result is 1.5 / 2 = 0.75.
		if (ItemCount() == 0)
		{
			return 0.0f;
		}
		return total / ItemCount();
	}

	public override object Current()
	{
		return enumerator.Current;
	}

	LayoutItem IElementIterator.CurrentItem()
	{
		return iterator.CurrentItem();
	}

	internal int ItemCount()
	{
		return items.GetCount();
	}

	internal override bool IsContainer()
	{
		return true;
	}

	internal override bool CanSplit()
	{
		throw new InvalidOperationException("");
	}
}
