/*
 * Turns a shape into a point outline held in a LayoutRectangles result. The shape is first
 * prepared, offset by half its stroke width when shape.ᜀ() is set, and then visited: segment and
 * path points collect into one list, and Finish simplifies that list into the result. Initialize
 * resets points and indices, so it must run before the visits.
 */
using System.Collections;
using System.Drawing;

internal class OutlineBuilder : ElementVisitor
{
	/// <summary>
	/// Positions in points recorded by VisitPath, taken before any removal and in ascending order,
	/// which the shifted removal in RemoveCollinear relies on.
	/// </summary>
	private ArrayList indices;
	private PointFList points;
	private LayoutRectangles result;
	private GeometryCopier copier;

	public OutlineBuilder()
	{
		copier = new GeometryCopier();
	}

	internal static LayoutRectangles BuildOutline(ShapeNode shape)
	{
		OutlineBuilder builder = new OutlineBuilder();
		return builder.Build(shape);
	}

	public override void Initialize(IGeometryTarget target)
	{
		points = new PointFList();
		indices = new ArrayList();
	}

	public override void Finish(IGeometryTarget target)
	{
		Simplify();
		result.ᜂ(points);
	}

	public override void Visit(PathSegment segment)
	{
		points.ᜀ(segment.ᜀ(), true);
	}

	public override void VisitPath(spr᳛ path)
	{
		sprៈ[] array = path.ᜀ().ᜁ();
		for (int i = 0; i < array.Length; i++)
		{
			points.ᜁ(array[i].ᜁ());
			points.ᜁ(array[i].ᜂ());
			// Example, starting from an empty list: curves a and b add a.ᜁ, a.ᜂ, b.ᜁ, b.ᜂ and then
			// b.ᜀ, so indices gets 1 and 3, and each has a neighbour on both sides.
			indices.Add(points.ᜅ() - 1);
		}

		points.ᜁ(array[array.Length - 1].ᜀ());
	}

	private LayoutRectangles Build(ShapeNode shape)
	{
		// Created before the visit because Finish writes the simplified points into it; the early
		// return below hands back a separate empty result instead.
		result = new LayoutRectangles();
		ShapeNode prepared = PrepareShape(shape);
		if (!NeedsOutline(prepared))
		{
			return new LayoutRectangles(new PointFList());
		}

		((sprΩ)prepared).ᜀ((ElementVisitor)this);
		// ᜇ and ᜁ are read from the original shape, not the prepared one, and only the first list
		// of the nested outline is added.
		if (shape.ᜇ() != null)
		{
			LayoutRectangles child = BuildOutline(shape.ᜇ());
			PointFList first;
			if (child.ᜀ() > 0)
			{
				first = child.ᜀ(0);
			}
			else
			{
				first = null;
			}

			if (first != null)
			{
				result.ᜁ(first);
			}
		}

		if (TransformBuilder.ᜀ(shape.ᜁ(), (TransformBuilder)null))
		{
			result.ᜀ(shape.ᜁ());
		}

		result.ᜀ(true);
		return result;
	}

	private ShapeNode PrepareShape(ShapeNode shape)
	{
		if (shape.ᜀ() == null)
		{
			return shape;
		}

		ShapeNode copy = copier.CloneNode(shape, false, false);
		copy.ᜀ(new DashPattern2(BrushProvider.ᜋ));
		copy.ᜀ().ᜂ(1f);
		bool filled;
		if (shape.ᜈ() != null)
		{
			filled = true;
		}
		else
		{
			filled = shape.ᜄ();
		}

		float width;
		// A zero stroke width falls back to 0.75 for both edges, e.g. an inner edge 0.375 inside.
		if (shape.ᜀ().ᜀ() == 0f)
		{
			width = 0.75f;
		}
		else
		{
			width = shape.ᜀ().ᜀ();
		}

		if (filled && shape.ᜀ().ᜀ() == 0f)
		{
			return copy;
		}

		ShapeNode inner = StrokeOutliner.OutlineWithWidth(copy, -width * 0.5f);
		if (filled)
		{
			return inner;
		}

		return CombineOutline(width, copy, inner);
	}

	private static ShapeNode CombineOutline(float width, ShapeNode shape, ShapeNode inner)
	{
		// Example with width 2: inner is offset by -1 and outer by +1; every target of the
		// reversed outer except the last is added to inner, and the last one's elements go into
		// inner's first target at indexes 0, 1 and so on.
		ShapeNode outer = StrokeOutliner.OutlineWithWidth(shape, width * 0.5f);
		outer = PathReverser.Reverse(outer);
		for (int i = 0; i < ((sprᮢ)outer).ᜋ(); i++)
		{
			if (i != ((sprᮢ)outer).ᜋ() - 1)
			{
				((sprᮢ)inner).ᜁ(((sprᮢ)outer).ᜀ(i));
				continue;
			}

			IGeometryTarget source = (IGeometryTarget)((sprᮢ)outer).ᜀ(i);
			IGeometryTarget target = (IGeometryTarget)((sprᮢ)inner).ᜀ(0);
			for (int j = 0; j < ((sprᮢ)source).ᜋ(); j++)
			{
				((sprᮢ)target).ᜀ(j, ((sprᮢ)source).ᜀ(j));
			}
		}

		return inner;
	}

	private void Simplify()
	{
		RemoveCollinear();
		RemoveDuplicates();
	}

	private void RemoveCollinear()
	{
		ArrayList arrayList = FindRemovableIndices();
		for (int i = 0; i < arrayList.Count; i++)
		{
			// Subtracting i makes up for earlier removals: indexes 1 and 3 remove position 1 and
			// then position 2.
			points.ᜀ((int)arrayList[i] - i);
		}
	}

	private ArrayList FindRemovableIndices()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < indices.Count; i++)
		{
			int num = (int)indices[i];
			if (IsRemovable(points.ᜃ(num - 1).ᜁ(), points.ᜃ(num).ᜁ(), points.ᜃ(num + 1).ᜁ(), points.ᜂ()))
			{
				arrayList.Add(num);
			}
		}

		return arrayList;
	}

	private static bool IsRemovable(PointF first, PointF middle, PointF last, bool closed)
	{
		GeometryBase line = new GeometryBase(first, last);
		bool outside = !line.ᜂ(middle);
		// Closed lists drop the middle point when exactly one of outside and reversed holds, open
		// lists when both agree; e.g. closed with first.X 5 and last.X 2, it is dropped only when
		// line.ᜂ(middle) is true.
		bool reversed = first.X - last.X > 0f;
		if (closed)
		{
			return outside ^ reversed;
		}

		return outside == reversed;
	}

	private void RemoveDuplicates()
	{
		if (points.ᜅ() < 2)
		{
			return;
		}

		ArrayList arrayList = new ArrayList();
		int num = points.ᜅ();
		// The final point is never compared with its predecessor here; it is checked against the
		// first point after the removal.
		for (int i = 1; i < num - 1; i++)
		{
			if (PointOrder.ᜀ(points.ᜃ(i - 1).ᜁ(), points.ᜃ(i).ᜁ()))
			{
				arrayList.Add(i);
			}
		}

		for (int j = 0; j < arrayList.Count; j++)
		{
			points.ᜀ((int)arrayList[j] - j);
		}

		if (points.ᜅ() > 2 && PointOrder.ᜀ(points.ᜃ(0).ᜁ(), points.ᜃ(points.ᜅ() - 1).ᜁ()))
		{
			points.ᜀ(points.ᜅ() - 1);
		}
	}

	private static bool NeedsOutline(ShapeNode shape)
	{
		if (shape.ᜀ() != null && IsVisible(shape.ᜀ().ᜌ()))
		{
			return true;
		}

		return IsVisible(shape.ᜈ());
	}

	private static bool IsVisible(sprᾩ fill)
	{
		if (fill == null)
		{
			return false;
		}

		FontInfo info = fill as FontInfo;
		if (info == null)
		{
			return true;
		}

		return info.ᜀ().ᜁ() != 0;
	}
}
