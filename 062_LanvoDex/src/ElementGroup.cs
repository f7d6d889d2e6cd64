/*
 * Combines layout items into one composite element that answers the same queries as a single item,
 * with bounds, anchor, style, label and averaged measures taken from its members. Adding an item
 * marks the group dirty and notifies the parent, and each cached getter runs Recalculate again on
 * its first call after a change. The group is its own enumerator over the member list, and Cursor2
 * calls go to a sorted cursor that Source creates.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class ElementGroup : LayoutElement, IEnumerator, Cursor2, IEnumerable
{
	internal ElementGroup()
	{
		this.elements = new PageElementList();
	}

	internal ElementGroup(LayoutItem item) : this()
	{
		this.Add(item);
	}

	internal virtual void AddRange(ElementGroup group)
	{
		foreach (LayoutItem item in group)
		{
			this.Add(item);
		}
	}

	internal void Add(LayoutItem item)
	{
		// Duplicates are ignored without marking the group dirty or notifying the parent.
		if (this.elements.ContainsElement(item))
		{
			return;
		}
		this.elements.AddElement(item);
		this.PropagateToParent();
	}

	internal override void Accept(LayoutVisitor visitor)
	{
	}

	internal override void PropagateToParent()
	{
		// Each addition passes through here, so this flag makes the next cached getter recompute.
		this.isDirty = true;
		base.PropagateToParent();
	}

	public override void Reset()
	{
		this.itemEnumerator = this.elements.GetEnumerator();
	}

	void IEnumerator.Reset()
	{
		this.Reset();
	}

	public override bool MoveNext()
	{
		return this.itemEnumerator.MoveNext();
	}

	bool IEnumerator.MoveNext()
	{
		return this.MoveNext();
	}

	/// <summary>
	/// Returns the group itself after rewinding, so every enumeration of one group shares a single
	/// position.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	void Cursor2.Source()
	{
		// Must run before the other Cursor2 members, which read the cursor stored here.
		this.cursor = this.elements.WithDefaultSort();
		this.cursor.Source();
	}

	bool Cursor2.HasFormattedElements()
	{
		return this.cursor.HasFormattedElements();
	}

	bool Cursor2.Location()
	{
		return this.cursor.Location();
	}

	private void Recalculate()
	{
		// Cleared first so the Bounds call below reads the cached field instead of calling
		// Recalculate again; bounds are computed before Density, which needs them.
		this.isDirty = false;
		this.elements.SetSortOrder(PageElementSortDimensionEnum.Default, false);
		this.bounds = this.ComputeBounds();
		this.margin = ContentNode2.Density(this, this.Bounds().Width, this.Bounds().Height);
		this.spacing = ContentNode2.AverageArea(this);
		this.origin = ContentNode2.Centroid(this);
		this.textStyle = ContentNode2.CommonFontStyle(this);
		// An empty group keeps the default point; otherwise the first member's IsEnabled value is
		// used.
		this.location = default(PointF);
		foreach (LayoutItem item in this)
		{
			this.location = item.GetElement().IsEnabled();
			break;
		}
	}

	private RectangleF ComputeBounds()
	{
		RectangleF result = default(RectangleF);
		foreach (LayoutItem item in this.elements)
		{
			// While the running result has zero width or height, the next element's bounds replace
			// it instead of being unioned; an empty group gives a default rectangle.
			if (!result.IsEmpty)
			{
				result = RectangleF.Union(result, item.GetElement().Bounds());
			}
			else
			{
				result = item.GetElement().Bounds();
			}
		}
		return result;
	}

	private string BuildText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Sorting first fixes the order the labels are joined in; they are concatenated with no
		// separator and the result is not cached.
		this.elements.SetSortOrder(PageElementSortDimensionEnum.Default, false);
		foreach (LayoutItem item in this.elements)
		{
			stringBuilder.Append(item.GetElement().Label());
		}
		return stringBuilder.ToString();
	}

	internal override PointF IsEnabled()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.location;
	}

	internal override void SetPosition(PointF value)
	{
		// The group's position comes from its members, so setting it is refused.
		throw new InvalidOperationException(PdfNamedAction.DecryptString("", 3));
	}

	internal override RectangleF Bounds()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.bounds;
	}

	internal override string Label()
	{
		return this.BuildText();
	}

	internal override PointF Anchor()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.origin;
	}

	internal override float Scale()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.spacing;
	}

	internal override FontStyle Style()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.textStyle;
	}

	internal override float Opacity()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.margin;
	}

	internal override float Weight()
	{
		// Mean of member weights, for example 2 and 4 give 3; the count check avoids dividing by
		// zero for an empty group.
		float result = 0f;
		foreach (LayoutItem item in this)
		{
			result += item.GetElement().Weight();
		}
		if (this.ElementCount() == 0)
		{
			return 0f;
		}
		return result / this.ElementCount();
	}

	internal override RectangleF GetArea()
	{
		return RectangleF.Empty;
	}

	internal override void SetArea(RectangleF value)
	{
	}

	/// <summary>
	/// Average width of the grouped elements, as the element group (ContentNode2) computes it.
	/// </summary>
	internal override float Width()
	{
		float result = 0f;
		foreach (LayoutItem item in this)
		{
			result += item.GetElement().Width();
		}
		if (this.ElementCount() == 0)
		{
			return 0f;
		}
		return result / this.ElementCount();
	}

	/// <summary>
	/// Font name shared by the grouped elements; a mixed group gives the group's mixed-font text.
	/// </summary>
	internal override string Caption()
	{
		string text = null;
		foreach (LayoutItem item in this)
		{
			string name = item.GetElement().Caption();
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

	public override object Current { get {
		// Valid only after Reset or GetEnumerator, followed by a MoveNext that returned true.
		return this.itemEnumerator.Current;
	} }

	LayoutItem Cursor2.AllValid()
	{
		return this.cursor.AllValid();
	}

	internal int ElementCount()
	{
		return this.elements.Count();
	}

	internal override bool IsSelected()
	{
		return true;
	}

	internal override bool IsVisible()
	{
		throw new InvalidOperationException("");
	}
}
