internal partial class ElementGroup : Element, System.Collections.IEnumerator, IElementIterator, System.Collections.IEnumerable
{
	/// <summary>
	/// The collection is created here, and every other member reads it, so it must exist before Add
	/// or any metric is used.
	/// </summary>
	internal ElementGroup()
	{
		elements = new ElementCollection();
	}
	/// <summary>
	/// This chains to the parameterless constructor so the collection exists before the first item
	/// is added.
	/// </summary>
	internal ElementGroup(ElementItem element) : this()
	{
		Add(element);
	}
	/// <summary>
	/// Each item goes through Add, so items already in this group are skipped and OnChanged fires
	/// once for each new item.
	/// </summary>
	internal virtual void AddRange(ElementGroup group)
	{
		foreach (ElementItem item in group)
		{
			Add(item);
		}
	}
	internal void Add(ElementItem element)
	{
		// The Contains check keeps members unique, so adding a duplicate changes nothing and
		// raises no change notification.
		if (!elements.Contains(element))
		{
			elements.Add(element);
			OnChanged();
		}
	}
	internal override void Accept(IElementVisitor visitor)
	{
	}
	internal override void OnChanged()
	{
		// This marks the values computed by Recalculate as stale before passing the notification
		// on to the base class.
		isDirty = true;
		base.OnChanged();
	}
	public override void Reset()
	{
		// MoveNext and Current work on the enumerator created here, so Reset has to run before
		// enumeration starts.
		enumerator = elements.GetEnumerator();
	}
	void System.Collections.IEnumerator.Reset()
	{
		Reset();
	}
	public override bool MoveNext()
	{
		return enumerator.MoveNext();
	}
	bool System.Collections.IEnumerator.MoveNext()
	{
		return MoveNext();
	}
	public override System.Collections.IEnumerator GetEnumerator2()
	{
		// This returns the group itself, so every caller shares one cursor field, and calling it
		// again restarts any enumeration already in progress.
		System.Collections.IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}
	void IElementIterator.Reset()
	{
		// The IElementIterator path keeps its own cursor, which can move backwards and leaves the
		// IEnumerator cursor untouched.
		layoutItem = elements.CreateIterator();
		layoutItem.Reset();
	}
	bool IElementIterator.MoveNext()
	{
		return layoutItem.MoveNext();
	}
	bool IElementIterator.MovePrevious()
	{
		return layoutItem.MovePrevious();
	}
	private void Recalculate()
	{
		isDirty = false;
		// Sorting first means the first item read in the loop below is the first item in the
		// default sort order.
		elements.Sort(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false);
		bounds = CalculateBounds();
		width = ElementMetrics.GetWidth(this, Bounds().Width, Bounds().Height);
		lineSpacing = ElementMetrics.GetLineSpacing(this);
		anchor = ElementMetrics.GetAnchor(this);
		fontStyle = ElementMetrics.GetFontStyle(this);
		// An empty group gets the origin as its location; otherwise the location is taken from the
		// first item.
		location = default(System.Drawing.PointF);
		foreach (ElementItem item in this)
		{
			location = item.Element().Location();
			break;
		}
	}
	private System.Drawing.RectangleF CalculateBounds()
	{
		System.Drawing.RectangleF result = default(System.Drawing.RectangleF);
		foreach (ElementItem item in elements)
		{
			// The first rectangle seeds the union. For example, bounds of (0,0,10,5) and
			// (20,0,5,5) give (0,0,25,5).
			if (result.IsEmpty)
			{
				result = item.Element().Bounds();
				continue;
			}
			result = System.Drawing.RectangleF.Union(result, item.Element().Bounds());
		}
		return result;
	}
	private string BuildText()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		// Each call sorts the shared collection in place, so member texts are joined in sort order
		// with no separator.
		elements.Sort(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false);
		foreach (ElementItem item in elements)
		{
			stringBuilder.Append(item.Element().Text());
		}
		return stringBuilder.ToString();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.PointF Location()
	{
		if (!isDirty)
		{
			Recalculate();
		}
		return location;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetLocation(System.Drawing.PointF value)
	{
		// Setting a location always throws, because a group's location comes from its members.
		throw new System.InvalidOperationException("");
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.RectangleF Bounds()
	{
		if (!isDirty)
		{
			Recalculate();
		}
		return bounds;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override string Text()
	{
		return BuildText();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.RectangleF EmptyBounds()
	{
		return System.Drawing.RectangleF.Empty;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override void ResetBounds(System.Drawing.RectangleF value)
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.PointF Anchor()
	{
		if (!isDirty)
		{
			Recalculate();
		}
		return anchor;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override float LineSpacing()
	{
		if (!isDirty)
		{
			Recalculate();
		}
		return lineSpacing;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		if (!isDirty)
		{
			Recalculate();
		}
		return fontStyle;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override float Width()
	{
		if (!isDirty)
		{
			Recalculate();
		}
		return width;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override float AverageHeight()
	{
		// This is an unweighted mean of the members' averages, so 10 and 20 give 15. An empty
		// group returns 0 and skips the division.
		float num = 0f;
		foreach (ElementItem item in this)
		{
			num += item.Element().AverageHeight();
		}
		if (ElementCount() != 0)
		{
			return num / (float)ElementCount();
		}
		return 0f;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override object Current()
	{
		// This reads the cursor set up by Reset and MoveNext.
		return enumerator.Current;
	}
	[System.Runtime.CompilerServices.SpecialName]
	ElementItem IElementIterator.Current()
	{
		return layoutItem.Current();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int ElementCount()
	{
		return elements.Count();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsGroup()
	{
		return true;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsFixedSize()
	{
		// Asking a group whether it is fixed size always throws.
		throw new System.InvalidOperationException("");
	}
}
