/*
 * Groups layout elements into one box whose geometry, style and text are derived from its
 * children. Add skips duplicates and marks the box dirty, and the getters for position, bounds,
 * anchor, scale, opacity and style then recompute all cached values in one pass. The box is its
 * own enumerator, so every foreach over it shares one position that GetEnumerator resets.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;


internal partial class ElementBox : LayoutElement, IEnumerator, ILayerStateful, IEnumerable
{
	internal ElementBox()
	{
		this.children = new ElementCollection3();
	}

	internal ElementBox(ItemLocation A_0) : this()
	{
		this.Add(A_0);
	}

	internal virtual void Add(ElementBox A_0)
	{
		// Copies each child of the other box through that box's shared enumerator, and children
		// already here are skipped.
		foreach (ItemLocation item in A_0)
		{
			this.Add(item);
		}
	}

	internal void Add(ItemLocation A_0)
	{
		// An item already present is ignored and leaves the box clean.
		if (!this.children.ContainsItem(A_0))
		{
			this.children.Add(A_0);
			this.PropagateToParent();
		}
	}

	internal override void Render(SizedShape A_0)
	{
	}

	internal override void PropagateToParent()
	{
		this.dirty = true;
		base.PropagateToParent();
	}

	public override void Reset()
	{
		this.enumerator = this.children.GetEnumerator();
	}

	public override bool MoveNext()
	{
		return this.enumerator.MoveNext();
	}

	public override IEnumerator GetEnumerator()
	{
		// Returns the box itself after a reset, so nested loops over one box share a position.
		IEnumerator result = this;
		result.Reset();
		return result;
	}

	void ILayerStateful.Reset2()
	{
		// Builds the cursor that IsActive, IsVisible and Layer read, so it must run before them.
		this.cursor = this.children.AsSortable();
		this.cursor.Reset2();
	}

	bool ILayerStateful.IsActive()
	{
		return this.cursor.IsActive();
	}

	bool ILayerStateful.IsVisible()
	{
		return this.cursor.IsVisible();
	}

	private void Recalculate()
	{
		// Cleared first so the Bounds call below returns the bounds just stored instead of
		// re-entering Recalculate.
		this.dirty = false;
		this.children.ApplySort(PageElementSortDimensionEnum.Default, false);
		this.cachedBounds = this.ComputeBounds();
		this.height = ContentNode2.Density(this, this.Bounds().Width, this.Bounds().Height);
		this.totalWidth = ContentNode2.AverageArea(this);
		this.origin = ContentNode2.Centroid(this);
		this.style = ContentNode2.CommonFontStyle(this);
		// Ends holding the last child's position in sorted order, and an empty box keeps (0,0).
		this.location = default(PointF);
		foreach (ItemLocation item in this)
		{
			this.location = item.Item.IsEnabled();
		}
	}

	private RectangleF ComputeBounds()
	{
		RectangleF result = default(RectangleF);
		foreach (ItemLocation item in this.children)
		{
			// IsEmpty is true for a non-positive width or height, so a zero-width first rectangle
			// is replaced by the next one rather than joined, and no children give an all-zero
			// rectangle.
			if (result.IsEmpty)
			{
				result = item.Item.Bounds();
			}
			else
			{
				result = RectangleF.Union(result, item.Item.Bounds());
			}
		}
		return result;
	}

	private string JoinNames()
	{
		StringBuilder stringBuilder = new StringBuilder();
		this.children.ApplySort(PageElementSortDimensionEnum.Default, false);
		foreach (ItemLocation item in this.children)
		{
			// Sorted labels are joined with no separator, so A and B give AB.
			stringBuilder.Append(item.Item.Label());
		}
		return stringBuilder.ToString();
	}

	[SpecialName]
	internal override PointF IsEnabled()
	{
		if (this.dirty)
		{
			this.Recalculate();
		}
		return this.location;
	}

	[SpecialName]
	internal override void SetPosition(PointF A_0)
	{
		// Position comes from the children, so it cannot be set.
		throw new InvalidOperationException(PdfNamedAction.b("", 10));
	}

	[SpecialName]
	internal override RectangleF Bounds()
	{
		if (this.dirty)
		{
			this.Recalculate();
		}
		return this.cachedBounds;
	}

	[SpecialName]
	internal override string Label()
	{
		return this.JoinNames();
	}

	[SpecialName]
	internal override RectangleF GetArea()
	{
		return Rectangle.Empty;
	}

	[SpecialName]
	internal override void SetArea(RectangleF A_0)
	{
	}

	[SpecialName]
	internal override PointF Anchor()
	{
		if (this.dirty)
		{
			this.Recalculate();
		}
		return this.origin;
	}

	[SpecialName]
	internal override float Scale()
	{
		if (this.dirty)
		{
			this.Recalculate();
		}
		return this.totalWidth;
	}

	[SpecialName]
	internal override FontStyle Style()
	{
		if (this.dirty)
		{
			this.Recalculate();
		}
		return this.style;
	}

	[SpecialName]
	internal override float Opacity()
	{
		if (this.dirty)
		{
			this.Recalculate();
		}
		return this.height;
	}

	[SpecialName]
	internal override float Weight()
	{
		// Mean of the child weights, so weights 2 and 4 give 3, and an empty box gives 0 instead
		// of dividing by zero.
		float num = 0f;
		foreach (ItemLocation item in this)
		{
			num += item.Item.Weight();
		}
		if (this.CountElements() != 0)
		{
			return num / this.CountElements();
		}
		return 0f;
	}

	/// <summary>
	/// Average width of the boxed elements, as the element group (ContentNode2) computes it.
	/// </summary>
	internal override float Width()
	{
		// Summed through the box's own enumerator and divided by the child count, and an empty box
		// gives 0.
		float num = 0f;
		foreach (ItemLocation item in this)
		{
			num += item.Item.Width();
		}
		if (this.CountElements() != 0)
		{
			return num / this.CountElements();
		}
		return 0f;
	}

	/// <summary>
	/// Font name shared by the boxed elements; a mixed box gives the group's mixed-font text.
	/// </summary>
	internal override string Caption()
	{
		string text = null;
		foreach (ItemLocation item in this)
		{
			string name = item.Item.Caption();
			// A null caption before any value is set is passed over, the first differing caption
			// ends the loop early, and no captions give an empty string.
			if (text == null)
			{
				text = name;
			}
			else if (text != name)
			{
				return PdfNamedAction.b("㐹䄲䀴नȆ", 12);
			}
		}
		return text ?? "";
	}

	[SpecialName]
	public override object Current { get {
		return this.enumerator.Current;
	} }

	[SpecialName]
	ItemLocation ILayerStateful.Layer()
	{
		return this.cursor.Layer();
	}

	[SpecialName]
	internal int CountElements()
	{
		return this.children.Count();
	}

	[SpecialName]
	internal override bool IsSelected()
	{
		return true;
	}

	[SpecialName]
	internal override bool IsVisible()
	{
		throw new InvalidOperationException("");
	}
}
