/// <summary>
/// A layout node whose Visit decides, from its NodeMetrics and the visitor's hlg, whether to walk
/// its children between the visitor's two callbacks. It also decides when to drop the Link outline.
/// aakm and aakn live on the shared metrics, so a node set up once keeps them across later visits.
/// DeepCopy adds copies of Link and Cursor to the base copy.
/// </summary>
internal class LayoutResult : SlotBase, IVisitableNode
{
	private TreeRoot root;

	private NodeMetrics metrics;

	private ShapeOutline link;

	private GradientPath cursor;

	public TreeRoot Root()
	{
		return root;
	}

	public void Root(TreeRoot A_0)
	{
		root = A_0;
	}

	public NodeMetrics Metrics()
	{
		return metrics;
	}

	public void Metrics(NodeMetrics A_0)
	{
		metrics = A_0;
	}

	public ShapeOutline Link()
	{
		return link;
	}

	public void Link(ShapeOutline A_0)
	{
		link = A_0;
	}

	public GradientPath Cursor()
	{
		return cursor;
	}

	public void Cursor(GradientPath A_0)
	{
		cursor = A_0;
	}

	public override void Visit(IVisitor visitor)
	{
		// With no metrics, the children are always walked and Link is left untouched.
		if (Metrics() == null)
		{
			visitor.__n9400f1b21cb527d7fa3d3eab(this);
			base.hwg(visitor);
			visitor.__nf5ca38f748a1d6eaf726b8a4(this);
			return;
		}
		if (Metrics().aako(visitor.hlg))
		{
			visitor.__n9400f1b21cb527d7fa3d3eab(this);
			base.hwg(visitor);
			visitor.__nf5ca38f748a1d6eaf726b8a4(this);
			if (Link() != null)
			{
				Link(null);
			}
			return;
		}
		// When aakq rejects hlg, the children are skipped entirely, but a pending Link is still
		// cleared.
		if (!Metrics().aakq(visitor.hlg))
		{
			if (Link() != null)
			{
				Link(null);
			}
			return;
		}
		// aakm is set only on the first qualifying visit. For example, aakp returning 3 gives aakm
		// 3 and aakn 1, and the node is queued in hlf. A count of 0 or 1 becomes 1.
		if (Metrics().aakm == 0)
		{
			int count = Metrics().aakp(visitor.hlg);
			if (count <= 1)
			{
				Metrics().aakm = 1;
				Metrics().aakn = 1;
			}
			else
			{
				Metrics().aakm = count;
				Metrics().aakn = 1;
				visitor.hlf.Add(this);
			}
		}
		visitor.__n9400f1b21cb527d7fa3d3eab(this);
		base.hwg(visitor);
		visitor.__nf5ca38f748a1d6eaf726b8a4(this);
		// Link survives while aakm exceeds aakn, so with 3 and 1 it stays after this visit.
		if (Metrics().aakm <= Metrics().aakn && Link() != null)
		{
			Link(null);
		}
	}

	public LayoutResult ShallowCopy()
	{
		return (LayoutResult)base.MemberwiseClone();
	}

	public override ShapeElement DeepCopy()
	{
		LayoutResult copy = (LayoutResult)base.DeepCopy();
		if (Link() != null)
		{
			copy.Link(Link().ahby());
		}
		if (Cursor() != null)
		{
			copy.Cursor((GradientPath)Cursor().DeepCopy());
		}
		return copy;
	}
}
