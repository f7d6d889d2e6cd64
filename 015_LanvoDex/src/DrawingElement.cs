/// <summary>
/// Drawing element that visits its children only when its outline meets the visitor's bounds,
/// splitting a partly visible element into pages. Source reads and Next writes the same transform,
/// which Accept clears once no further page remains.
/// </summary>
internal class DrawingElement : ElementBase, IHasSource
{
	private TransformMatrix source;

	private RectangleBox outline;

	private PsHyperlink owner;

	private GraphicsPath2 fill;

	public PsHyperlink Owner
	{
		get { return owner; }
		set { owner = value; }
	}

	public RectangleBox Outline
	{
		get { return outline; }
		set { outline = value; }
	}

	public TransformMatrix Source
	{
		get { return source; }
	}

	public TransformMatrix Next
	{
		set { source = value; }
	}

	public GraphicsPath2 Fill
	{
		get { return fill; }
		set { fill = value; }
	}

	public override void Accept(ElementVisitor2 visitor)
	{
		// Without an outline the element is always visited and its transform is kept.
		if (Outline == null)
		{
			visitor.Enter(this);
			base.AcceptChildren(visitor);
			visitor.Leave(this);
			return;
		}
		if (Outline.Contains(visitor.Bounds))
		{
			visitor.Enter(this);
			base.AcceptChildren(visitor);
			visitor.Leave(this);
			if (TransformMatrix.NotEquals(Source, null))
			{
				Next = null;
			}
			return;
		}
		if (!Outline.Intersects(visitor.Bounds))
		{
			if (TransformMatrix.NotEquals(Source, null))
			{
				Next = null;
			}
			return;
		}
		// A partly visible element is paged on its first visit only; e.g. if CountFitting returns
		// 5 it gets count 5 and index 1 and is added to Pending.
		if (Outline.PageCount == 0)
		{
			int count = Outline.CountFitting(visitor.Bounds);
			if (count <= 1)
			{
				Outline.PageCount = 1;
				Outline.PageIndex = 1;
			}
			else
			{
				Outline.PageCount = count;
				Outline.PageIndex = 1;
				visitor.Pending.Add(this);
			}
		}
		visitor.Enter(this);
		base.AcceptChildren(visitor);
		visitor.Leave(this);
		// The transform survives until the page index reaches the page count.
		if (Outline.PageCount <= Outline.PageIndex && TransformMatrix.NotEquals(Source, null))
		{
			Next = null;
		}
	}

	public DrawingElement ShallowCopy()
	{
		return (DrawingElement)MemberwiseClone();
	}

	public override IDrawable Clone()
	{
		DrawingElement copy = (DrawingElement)base.Clone();
		// Unlike ShallowCopy, the transform and fill path are copied, so the clone shares neither
		// with this element.
		if (TransformMatrix.NotEquals(Source, null))
		{
			copy.Next = Source.Copy();
		}
		if (Fill != null)
		{
			copy.Fill = (GraphicsPath2)Fill.Clone();
		}
		return copy;
	}

	public DrawingElement()
	{
	}
}
