/*
 * Turns a shape into point lists: Build derives an outline from the shape's stroke settings,
 * returns early if nothing is painted, and otherwise passes this builder to the outline so that
 * Begin, Visit and End fill one PageContent per group. Points recorded as arc joins are pruned by
 * a side test, points flagged by Collinearity are dropped, and any child shape is built
 * recursively with its first content added. Each Create uses a fresh builder because content,
 * joinIndices and result hold per-run state.
 */
using System;
using System.Security;
using System.Collections;
using System.Drawing;

internal class PathWrapBuilder : IPropertySource
{
	internal static ChainResult Create(GeometryHelper3 shape)
	{
		PathWrapBuilder builder = new PathWrapBuilder();
		return builder.Build(shape);
	}

	public override void Begin(ElementGroup group)
	{
		this.content = new PageContent();
		this.joinIndices = new ArrayList();
	}

	public override void End(ElementGroup group)
	{
		// Pruning runs here, after every point of the group is in, because each join test reads
		// both neighbours.
		this.FinishContent();
		this.result.pgd(this.content);
	}

	public override void Visit(Line2 line)
	{
		this.content.rrf(line.__n5ef6fdf32513aa7cd11f72be(), true);
	}

	public override void Visit(ArcData arc)
	{
		Segment[] segments = arc.__n5ef6fdf32513aa7cd11f72be().__n4b227777d4dd1fc61c6f884f();
		int i = 0;
		while (i < segments.Length)
		{
			this.content.rrg(segments[i].__nef2d127de37b942baad06145());
			this.content.rrg(segments[i].__ne7f6c011776e8db7cd330b54());
			// Records the index of the point just added; its next neighbour arrives with the
			// following segment or with the closing point.
			this.joinIndices.Add(this.content.rrh() - 1);
			i++;
		}
		// Ends the arc with a point from the last segment, which also gives the final join its
		// following neighbour.
		this.content.rrg(segments[segments.Length - 1].__n4b227777d4dd1fc61c6f884f());
	}

	private ChainResult Build(GeometryHelper3 shape)
	{
		this.result = new ChainResult();
		GeometryHelper3 outline = this.PrepareOutline(shape);
		if (!PathWrapBuilder.HasVisiblePaint(outline))
		{
			// An unpainted shape yields a result built from an empty PageContent rather than null.
			return new ChainResult(new PageContent());
		}
		((IShapeElement)outline).__n454f63ac30c8322997ef025e(this);
		if (shape.__n1253e9373e781b7500266caa() != null)
		{
			// Child shapes go through a fresh builder, and only the child's first content is kept.
			ChainResult childResult = PathWrapBuilder.Create(shape.__n1253e9373e781b7500266caa());
			PageContent childContent = null;
			if (childResult.pge() > 0)
			{
				childContent = childResult.pge(0);
			}
			if (childContent != null)
			{
				this.result.pgf(childContent);
			}
		}
		if (TransformMatrix.__n2c624232cdd221771294dfbb(shape.__n482d9673cfee5de391f97fde(), null))
		{
			this.result.pge(shape.__n482d9673cfee5de391f97fde());
		}
		this.result.pge(true);
		return this.result;
	}

	private GeometryHelper3 PrepareOutline(GeometryHelper3 shape)
	{
		if (shape.__nf6e0a1e2ac41945a9aa7ff8a() == null)
		{
			// With no stroke object, the shape serves unchanged as its own outline.
			return shape;
		}
		GeometryHelper3 outline = this.shapeFactory.acpo(shape, false, false);
		outline.__n454f63ac30c8322997ef025e(new Highlight(ArgbColor.__n4fc82b26aecb47d2868c4efb));
		outline.__nf6e0a1e2ac41945a9aa7ff8a().__ne629fa6598d732768f7c726b(1f);
		bool filled;
		if (shape.__n3346f2bbf6c34bd2dbe28bd1() != null)
		{
			filled = true;
		}
		else
		{
			filled = shape.__n9bdb2af6799204a299c60399();
		}
		float width;
		if (shape.__nf6e0a1e2ac41945a9aa7ff8a().__n535fa30d7e25dd8a49f15367() == 0f)
		{
			// A zero width falls back to 0.75 for the inset, but AppendReversedOutline still
			// receives the raw width.
			width = 0.75f;
		}
		else
		{
			width = shape.__nf6e0a1e2ac41945a9aa7ff8a().__n535fa30d7e25dd8a49f15367();
		}
		if (filled && shape.__nf6e0a1e2ac41945a9aa7ff8a().__n535fa30d7e25dd8a49f15367() == 0f)
		{
			return outline;
		}
		// Insets by half the width, so a width of 2 moves the outline 1 inward. A filled shape
		// stops here.
		GeometryHelper3 inner = GeometryHelper2.qja(outline, -width * 0.5f);
		if (filled)
		{
			return inner;
		}
		return PathWrapBuilder.AppendReversedOutline(shape.__nf6e0a1e2ac41945a9aa7ff8a().__n535fa30d7e25dd8a49f15367(), outline, inner);
	}

	private static GeometryHelper3 AppendReversedOutline(float width, GeometryHelper3 outline, GeometryHelper3 target)
	{
		// Offsets outward by half the width, then reverses the result so it runs opposite to the
		// inset path.
		GeometryHelper3 reversed = GeometryHelper2.qja(outline, width * 0.5f);
		reversed = PathReverser.Reverse(reversed);
		for (int i = 0; i < reversed.__n85daaf6f7055cd5736287fae(); i++)
		{
			if (i != reversed.__n85daaf6f7055cd5736287fae() - 1)
			{
				target.__n454f63ac30c8322997ef025e(reversed.__n5ef6fdf32513aa7cd11f72be(i));
			}
			else
			{
				ElementGroup lastGroup = (ElementGroup)reversed.__n5ef6fdf32513aa7cd11f72be(i);
				ElementGroup firstGroup = (ElementGroup)target.__n5ef6fdf32513aa7cd11f72be(0);
				for (int j = 0; j < lastGroup.__n85daaf6f7055cd5736287fae(); j++)
				{
					// The last reversed element's children are inserted at the front of the
					// target's first group, ahead of its own children and in their original order.
					firstGroup.__n454f63ac30c8322997ef025e(j, lastGroup.__n5ef6fdf32513aa7cd11f72be(j));
				}
			}
		}
		return target;
	}

	private void FinishContent()
	{
		this.RemoveJoinPoints();
		this.RemoveRedundantPoints();
	}

	private void RemoveJoinPoints()
	{
		ArrayList removable = this.GetRemovableJoins();
		for (int i = 0; i < removable.Count; i++)
		{
			// Indices are ascending, so each earlier removal shifts later ones down by one. For
			// example, [4, 9] removes 4 and then 8.
			this.content.rrf((int)removable[i] - i);
		}
	}

	private ArrayList GetRemovableJoins()
	{
		ArrayList removable = new ArrayList();
		for (int i = 0; i < this.joinIndices.Count; i++)
		{
			int index = (int)this.joinIndices[i];
			// ypm() supplies each point's coordinates, and the rri() value selects which side of
			// the edge counts as removable.
			if (PathWrapBuilder.IsRemovableJoin(this.content.rrg(index - 1).ypm(), this.content.rrg(index).ypm(), this.content.rrg(index + 1).ypm(), this.content.rri()))
			{
				removable.Add(index);
			}
		}
		return removable;
	}

	/// <summary>
	/// Without the flag the result is true when outside equals leftward, and the flag inverts it. A
	/// leftward, outside join is removed when the flag is false and kept when it is true.
	/// </summary>
	private static bool IsRemovableJoin(PointF previous, PointF joint, PointF next, bool flag)
	{
		Edge edge = new Edge(previous, next);
		bool outside = !edge.jzh(joint);
		bool leftward = previous.X - next.X > 0f;
		if (flag)
		{
			return outside ^ leftward;
		}
		if (leftward)
		{
			return outside;
		}
		return !outside;
	}

	private void RemoveRedundantPoints()
	{
		if (this.content.rrh() >= 2)
		{
			ArrayList indices = new ArrayList();
			int count = this.content.rrh();
			// The first and last points are never removed in this loop, and each inner point is
			// tested against the one before it.
			for (int i = 1; i < count - 1; i++)
			{
				if (Collinearity.__n5feceb66ffc86f38d952786c(this.content.rrg(i - 1).ypm(), this.content.rrg(i).ypm()))
				{
					indices.Add(i);
				}
			}
			for (int j = 0; j < indices.Count; j++)
			{
				this.content.rrf((int)indices[j] - j);
			}
			// If more than two points remain, the last one is dropped when it passes the same test
			// against the first.
			if (this.content.rrh() > 2 && Collinearity.__n5feceb66ffc86f38d952786c(this.content.rrg(0).ypm(), this.content.rrg(this.content.rrh() - 1).ypm()))
			{
				this.content.rrf(this.content.rrh() - 1);
			}
		}
	}

	private static bool HasVisiblePaint(GeometryHelper3 shape)
	{
		// Painted if the stroke object's brush or the shape's own brush is visible.
		return (shape.__nf6e0a1e2ac41945a9aa7ff8a() != null && PathWrapBuilder.IsVisibleBrush(shape.__nf6e0a1e2ac41945a9aa7ff8a().__n6f4b6612125fb3a0daecd279())) || PathWrapBuilder.IsVisibleBrush(shape.__n3346f2bbf6c34bd2dbe28bd1());
	}

	private static bool IsVisibleBrush(Brush2 brush)
	{
		if (brush == null)
		{
			return false;
		}
		BrushWrapper wrapper = brush as BrushWrapper;
		// Any brush other than a BrushWrapper counts as visible; a wrapper counts only when its
		// inner value is nonzero.
		return wrapper == null || wrapper.__ne29c9c180c6279b0b02abd6a().__nb17ef6d19c7a5b1ee83b907c() != 0;
	}

	/// <summary>
	/// Content indices of arc join points, added in ascending order as content grows.
	/// </summary>
	private ArrayList joinIndices;

	private PageContent content;

	private ChainResult result;

	private readonly ShapeFactory3 shapeFactory = new ShapeFactory3();
}
