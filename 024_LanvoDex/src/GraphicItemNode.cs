/// <summary>
/// Drawable node that visits its children through base.ihf, between the visitor's enter and leave
/// calls, and lets its Style decide whether and how often that happens.
/// </summary>
internal class GraphicItemNode : GraphicItem, DrawElement
{
	public ItemBounds Bounds { get; set; }

	public ItemStyle Style { get; set; }

	public TransformMatrix Transform { get; set; }

	public ActionSource Source { get; set; }

	/// <summary>
	/// With no Style the node is always visited. If aczo holds, it is visited once. If aczq holds,
	/// it may take several passes. Otherwise nothing is visited. In every branch except the first,
	/// and except while passes remain, Transform is reset to null when akov(Transform, null) holds.
	/// </summary>
	public override void Render(IVisitor2 visitor)
	{
		if (Style == null)
		{
			visitor.__n9400f1b21cb527d7fa3d3eab(this);
			base.ihf(visitor);
			visitor.__nf5ca38f748a1d6eaf726b8a4(this);
			return;
		}
		if (Style.aczo(visitor.hti))
		{
			visitor.__n9400f1b21cb527d7fa3d3eab(this);
			base.ihf(visitor);
			visitor.__nf5ca38f748a1d6eaf726b8a4(this);
			if (TransformMatrix.akov(Transform, null))
			{
				Transform = null;
			}
			return;
		}
		if (Style.aczq(visitor.hti))
		{
			// aczm of 0 means the pass count is not set yet. If aczp returns 3, then aczm becomes
			// 3, aczn becomes 1 and the node is queued in visitor.hth; a result of 1 or less
			// records a single pass.
			if (Style.aczm == 0)
			{
				int count = Style.aczp(visitor.hti);
				if (count > 1)
				{
					Style.aczm = count;
					Style.aczn = 1;
					visitor.hth.Add(this);
				}
				else
				{
					Style.aczm = 1;
					Style.aczn = 1;
				}
			}
			visitor.__n9400f1b21cb527d7fa3d3eab(this);
			base.ihf(visitor);
			visitor.__nf5ca38f748a1d6eaf726b8a4(this);
			// While aczm is still above aczn, more passes are pending and Transform is kept for
			// them.
			if (Style.aczm > Style.aczn)
			{
				return;
			}
			if (TransformMatrix.akov(Transform, null))
			{
				Transform = null;
			}
			return;
		}
		if (TransformMatrix.akov(Transform, null))
		{
			Transform = null;
		}
	}

	/// <summary>
	/// Gives each item to ihf with consecutive indices, so index 2 with three items uses 2, 3 and
	/// 4.
	/// </summary>
	public void RenderAll(int index, ChartElement[] items)
	{
		if (items.Length == 0)
		{
			return;
		}
		for (int i = 0; i < items.Length; i++)
		{
			ihf(index++, items[i]);
		}
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares its Transform and Source references with
	/// this node.
	/// </summary>
	public GraphicItemNode Clone()
	{
		return (GraphicItemNode)this.MemberwiseClone();
	}

	/// <summary>
	/// Unlike Clone, this replaces Transform with the result of akpf and Source with the result of
	/// its own copy method, so the duplicate does not hold this node's references.
	/// </summary>
	public override ChartElement Duplicate()
	{
		GraphicItemNode copy = (GraphicItemNode)base.Duplicate();
		if (TransformMatrix.akov(Transform, null))
		{
			copy.Transform = Transform.akpf();
		}
		if (Source != null)
		{
			copy.Source = (ActionSource)Source.__n0fd42b3f73c448b34940b339();
		}
		return copy;
	}

	public GraphicItemNode()
	{
	}
}
