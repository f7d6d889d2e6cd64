/*
 * Groups page-element nodes into one deduplicated, sortable set and exposes aggregate layout
 * values for that set. Nodes arrive through the constructor, ProcessElement or VisitChildren, and
 * each new node sets the dirty flag. The cached geometry, style and location properties rebuild
 * everything together through Recompute on the first read after a change. Enumeration and the
 * cursor each keep their own position over the same collection.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class ElementEnumerator : CollectionEnumeratorBase, IEnumerator, IElementCursor, IEnumerable
{
	internal ElementEnumerator()
	{
		this.elements = new ElementCollection();
	}

	internal ElementEnumerator(ElementNode node) : this()
	{
		// The single-node constructor chains to the parameterless one first, so the collection
		// exists before the add.
		this.ProcessElement(node);
	}

	internal virtual void VisitChildren(ElementEnumerator other)
	{
		foreach (ElementNode node in other)
		{
			this.ProcessElement(node);
		}
	}

	internal void ProcessElement(ElementNode node)
	{
		// Adding a node that is already present is a no-op and leaves the cached values valid.
		if (!this.elements.Contains(node))
		{
			this.elements.Add(node);
			this.MarkDirty();
		}
	}

	internal override void Accept(Canvas canvas)
	{
	}

	internal override void MarkDirty()
	{
		this.dirty = true;
		base.MarkDirty();
	}

	public override void Reset()
	{
		// Each reset takes a fresh enumerator from the collection, so MoveNext and Current read
		// from the elements only after Reset has run.
		this.enumerator = this.elements.GetEnumerator();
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

	public override IEnumerator GetEnumerator2()
	{
		// The instance itself is the enumerator, so every caller shares one position, and a second
		// enumeration restarts the first.
		IEnumerator result = this;
		result.Reset();
		return result;
	}

	void IElementCursor.MoveToStart()
	{
		// The cursor is separate from the enumerator, and MoveToNext, MoveToPrevious and
		// CurrentElement need MoveToStart to have run first.
		this.cursor = this.elements.GetCursor();
		this.cursor.MoveToStart();
	}

	bool IElementCursor.MoveToNext()
	{
		return this.cursor.MoveToNext();
	}

	bool IElementCursor.MoveToPrevious()
	{
		return this.cursor.MoveToPrevious();
	}

	private void Recompute()
	{
		// The flag is cleared first so that the helpers below, and the Bounds read on the next
		// lines, return the fields as they are set and do not call Recompute again.
		this.dirty = false;
		this.elements.Sort(PageElementSortDimensionEnum.Default, false);
		this.bounds = this.ComputeBounds();
		this.lineHeight = ContentNode2.Density(this, this.Bounds.Width, this.Bounds.Height);
		this.ascent = ContentNode2.AverageArea(this);
		this.origin = ContentNode2.Centroid(this);
		this.style = ContentNode2.CommonFontStyle(this);
		// After the sort, the loop leaves the location of the last node in the enumeration, and an
		// empty set keeps (0,0).
		this.location = default(PointF);
		foreach (ElementNode node in this)
		{
			this.location = node.GetElement().Location;
		}
	}

	private RectangleF ComputeBounds()
	{
		RectangleF rectangleF = default(RectangleF);
		foreach (ElementNode node in this.elements)
		{
			// RectangleF.IsEmpty is true when the width or height is zero or less. A first box of
			// (0,0,10,0) is therefore replaced by the next box rather than merged, and an empty
			// set yields an all-zero rectangle.
			if (rectangleF.IsEmpty)
			{
				rectangleF = node.GetElement().Bounds;
			}
			else
			{
				rectangleF = RectangleF.Union(rectangleF, node.GetElement().Bounds);
			}
		}
		return rectangleF;
	}

	private string BuildText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Text is not cached, so every read sorts again and joins the texts with no separator.
		this.elements.Sort(PageElementSortDimensionEnum.Default, false);
		foreach (ElementNode node in this.elements)
		{
			stringBuilder.Append(node.GetElement().Text);
		}
		return stringBuilder.ToString();
	}

	internal override PointF Location
	{
		get
		{
			if (this.dirty)
			{
				this.Recompute();
			}
			return this.location;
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
				this.Recompute();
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

	internal override PointF Origin
	{
		get
		{
			if (this.dirty)
			{
				this.Recompute();
			}
			return this.origin;
		}
	}

	internal override float Ascent
	{
		get
		{
			if (this.dirty)
			{
				this.Recompute();
			}
			return this.ascent;
		}
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
	{
		get
		{
			if (this.dirty)
			{
				this.Recompute();
			}
			return this.style;
		}
	}

	internal override float LineHeight
	{
		get
		{
			if (this.dirty)
			{
				this.Recompute();
			}
			return this.lineHeight;
		}
	}

	internal override float Spacing
	{
		get
		{
			// This guard avoids dividing by zero; spacings 2 and 4 average to 3.
			if (this.ElementCount == 0)
			{
				return 0f;
			}
			float num = 0f;
			foreach (ElementNode node in this)
			{
				num += node.GetElement().Spacing;
			}
			return num / this.ElementCount;
		}
	}

	public override object Current
	{
		get
		{
			return this.enumerator.Current;
		}
	}

	ElementNode IElementCursor.CurrentElement
	{
		get
		{
			return this.cursor.CurrentElement;
		}
	}

	internal int ElementCount
	{
		get
		{
			return this.elements.Count;
		}
	}

	internal override bool IsVisible
	{
		get
		{
			return true;
		}
	}

	internal override bool CanModify
	{
		get
		{
			throw new InvalidOperationException("");
		}
	}
}
