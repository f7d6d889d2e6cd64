/// <summary>
/// Visual element that carries a parent offset, owner, layout metrics and style. Accept runs the
/// visitor's two calls around the base traversal. Metrics, checked against visitor.hrb, decide
/// whether that pass runs and when Parent is cleared. Clone gives the copy its own Parent and
/// Style, while ShallowCopy shares them.
/// </summary>
internal class DataLabel : ElementBase, IVisualElement
{
	private PointOffset parent;

	private Owner owner;

	private LayoutMetrics metrics;

	private SliceGraphic style;

	public Owner Owner
	{
		get => owner;
		set => owner = value;
	}

	public LayoutMetrics Metrics
	{
		get => metrics;
		set => metrics = value;
	}

	public PointOffset Parent
	{
		get => parent;
		set => parent = value;
	}

	public SliceGraphic Style
	{
		get => style;
		set => style = value;
	}

	public override void Accept(Visitor visitor)
	{
		// With no metrics, the element is visited with no checks and Parent is left as is.
		if (Metrics == null)
		{
			visitor.__n9400f1b21cb527d7fa3d3eab(this);
			base.iey(visitor);
			visitor.__nf5ca38f748a1d6eaf726b8a4(this);
			return;
		}
		if (Metrics.abyg(visitor.hrb))
		{
			visitor.__n9400f1b21cb527d7fa3d3eab(this);
			base.iey(visitor);
			visitor.__nf5ca38f748a1d6eaf726b8a4(this);
			if (PointOffset.ajcl(Parent, null))
			{
				Parent = null;
			}
			return;
		}
		if (!Metrics.abyi(visitor.hrb))
		{
			if (PointOffset.ajcl(Parent, null))
			{
				Parent = null;
			}
			return;
		}
		// abye of 0 is read as "not yet set": a count of 0 or 1 becomes 1/1, so Parent can be
		// cleared after this pass. A count of 3 sets abye=3, abyf=1, adds the element to
		// visitor.hra, and keeps Parent because 3 > 1.
		if (Metrics.abye == 0)
		{
			int count = Metrics.abyh(visitor.hrb);
			if (count <= 1)
			{
				Metrics.abye = 1;
				Metrics.abyf = 1;
			}
			else
			{
				Metrics.abye = count;
				Metrics.abyf = 1;
				visitor.hra.Add(this);
			}
		}
		visitor.__n9400f1b21cb527d7fa3d3eab(this);
		base.iey(visitor);
		visitor.__nf5ca38f748a1d6eaf726b8a4(this);
		if (Metrics.abye <= Metrics.abyf && PointOffset.ajcl(Parent, null))
		{
			Parent = null;
		}
	}

	public void InsertRange(int index, DrawingElement[] elements)
	{
		for (int i = 0; i < elements.Length; i++)
		{
			// The index increases after each insert, so the elements keep their array order.
			iey(index++, elements[i]);
		}
	}

	public DataLabel ShallowCopy() => (DataLabel)MemberwiseClone();

	public override DrawingElement Clone()
	{
		DataLabel copy = (DataLabel)(object)base.Clone();
		if (PointOffset.ajcl(Parent, null))
		{
			// Parent comes from ajcv and Style is cloned, so the copy does not share Style with
			// this element.
			copy.Parent = Parent.ajcv();
		}
		if (Style != null)
		{
			copy.Style = (SliceGraphic)(object)Style.Clone();
		}
		return copy;
	}
}
