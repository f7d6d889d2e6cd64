internal partial class LayoutNode : ContainerBase, IRenderable
{
	public LayoutStyle GetAppearance()
	{
		return aesa;
	}
	public void SetAppearance(LayoutStyle A_0)
	{
		aesa = A_0;
	}
	public Metrics GetDimensions()
	{
		return aerz;
	}
	public void SetDimensions(Metrics A_0)
	{
		aerz = A_0;
	}
	public Bounds GetArea()
	{
		return aery;
	}
	public void SetArea(Bounds A_0)
	{
		aery = A_0;
	}
	public Brush GetFill()
	{
		return aesb;
	}
	public void SetFill(Brush A_0)
	{
		aesb = A_0;
	}
	/// <summary>
	/// The dimensions object decides whether children are rendered between the two context calls,
	/// and whether the area is dropped afterwards.
	/// </summary>
	public override void Render(RenderContext A_0)
	{
		// With no dimensions the node always renders and keeps its area.
		if (GetDimensions() == null)
		{
			A_0.__n9400f1b21cb527d7fa3d3eab(this);
			base.huv(A_0);
			A_0.__nf5ca38f748a1d6eaf726b8a4(this);
			return;
		}
		if (GetDimensions().aahu(A_0.hjv))
		{
			A_0.__n9400f1b21cb527d7fa3d3eab(this);
			base.huv(A_0);
			A_0.__nf5ca38f748a1d6eaf726b8a4(this);
			if (Bounds.agyv(GetArea(), null))
			{
				SetArea((Bounds)null);
			}
			return;
		}
		// When aahw rejects hjv, nothing is rendered and only the area is cleared.
		if (!GetDimensions().aahw(A_0.hjv))
		{
			if (Bounds.agyv(GetArea(), null))
			{
				SetArea((Bounds)null);
			}
			return;
		}
		// An aahs of 0 is set up here: if aahv returns 3, aahs becomes 3, aaht becomes 1 and the
		// node joins hju; a result of 1 or less sets both to 1.
		if (GetDimensions().aahs == 0)
		{
			int num = GetDimensions().aahv(A_0.hjv);
			if (num > 1)
			{
				GetDimensions().aahs = num;
				GetDimensions().aaht = 1;
				A_0.hju.Add(this);
			}
			else
			{
				GetDimensions().aahs = 1;
				GetDimensions().aaht = 1;
			}
		}
		A_0.__n9400f1b21cb527d7fa3d3eab(this);
		base.huv(A_0);
		A_0.__nf5ca38f748a1d6eaf726b8a4(this);
		// The area is kept only while aahs exceeds aaht, as in the 3 over 1 case.
		if (GetDimensions().aahs > GetDimensions().aaht)
		{
			return;
		}
		if (Bounds.agyv(GetArea(), null))
		{
			SetArea((Bounds)null);
		}
	}
	/// <summary>
	/// MemberwiseClone leaves the copy sharing the same dimensions, area and fill objects.
	/// </summary>
	public LayoutNode ShallowCopy()
	{
		return (LayoutNode)MemberwiseClone();
	}
	public override NodeSnapshot DeepCopy()
	{
		LayoutNode layoutNode = (LayoutNode)base.DeepCopy();
		if (Bounds.agyv(GetArea(), null))
		{
			layoutNode.SetArea(GetArea().agzf());
		}
		if (GetFill() != null)
		{
			layoutNode.SetFill((Brush)GetFill().DeepCopy());
		}
		return layoutNode;
	}
}
