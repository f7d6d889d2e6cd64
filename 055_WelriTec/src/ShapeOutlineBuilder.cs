/*
 * Turns a Shape2 into a closed Geometry of polygons. A stroked shape is first replaced by offset
 * outlines of a stroke-less clone, so its stroke becomes a filled band. Visiting then builds one
 * polygon per figure: AddTransform resets the polygon and cusp list, AddGroup and AddSegment
 * append vertices, and CompleteTransform cleans the polygon and adds it. The shape's clip shape is
 * built recursively and its first polygon becomes the clip, and the shape's transform is attached
 * last.
 */
using System.Drawing;

internal class ShapeOutlineBuilder : ShapeVisitor
{
	private Polygon polygon;

	private System.Collections.ArrayList cuspIndices;

	private Geometry geometry;

	private ShapeCloner cloner;

	public ShapeOutlineBuilder()
	{
		cloner = new ShapeCloner();
	}

	internal static Geometry Build(Shape2 shape)
	{
		ShapeOutlineBuilder result = new ShapeOutlineBuilder();
		return result.BuildGeometry(shape);
	}

	/// <summary>
	/// Per-figure state is reset here, so each figure yields its own polygon and its own cusp
	/// candidates.
	/// </summary>
	public override void AddTransform(Figure figure)
	{
		polygon = new Polygon();
		cuspIndices = new System.Collections.ArrayList();
	}

	public override void CompleteTransform(Figure figure)
	{
		CleanUp();
		geometry.Add(polygon);
	}

	public override void AddGroup(PointSequence sequence)
	{
		polygon.AddPoints(sequence.Points(), true);
	}

	/// <summary>
	/// Bezier segments are not sampled; each control point becomes a polygon vertex.
	/// </summary>
	public override void AddSegment(BezierSegment2 segment)
	{
		CubicBezier[] array = segment.Path().Segments();
		for (int i = 0; i < array.Length; i++)
		{
			polygon.Add(array[i].ControlPoint1());
			polygon.Add(array[i].ControlPoint2());
			// The just-added second control point is recorded as a cusp candidate, and FindCusps
			// later tests it against its neighbours.
			cuspIndices.Add(polygon.Count() - 1);
		}
		// Only the final end point is added, because each curve's start is taken to be the
		// previous vertex.
		polygon.Add(array[array.Length - 1].EndPoint());
	}

	private Geometry BuildGeometry(Shape2 shape)
	{
		geometry = new Geometry();
		Shape2 prepared = PrepareShape(shape);
		// With no visible stroke or fill, a geometry holding one empty polygon is returned and the
		// shape is never visited.
		if (!HasVisiblePaint(prepared))
		{
			return new Geometry(new Polygon());
		}
		((IAcceptable)prepared).Accept(this);
		if (shape.ClipShape() != null)
		{
			Geometry clipGeometry = Build(shape.ClipShape());
			Polygon clip = (clipGeometry.Count() > 0) ? clipGeometry.Get(0) : null;
			if (clip != null)
			{
				geometry.SetClip(clip);
			}
		}
		if (shape.Transform() != null)
		{
			geometry.SetTransform(shape.Transform());
		}
		geometry.SetClosed(true);
		return geometry;
	}

	private Shape2 PrepareShape(Shape2 shape)
	{
		if (shape.Stroke() == null)
		{
			return shape;
		}
		// The clone keeps the figures but drops stroke and fill, and then gets an opaque black
		// stroke.
		Shape2 outline = cloner.CreatePair(shape, false, false);
		outline.SetStroke(new ArcParams(ArgbColor.Black));
		outline.Stroke().SetOpacity(1f);
		bool filled = shape.Fill() != null || shape.IsFilled();
		// A zero stroke width is treated as 0.75 for both offsets.
		float width = (shape.Stroke().Width() == 0f) ? 0.75f : shape.Stroke().Width();
		// A filled shape with a zero-width stroke is used as its plain outline, with no
		// offsetting.
		if (filled && shape.Stroke().Width() == 0f)
		{
			return outline;
		}
		// Offsetting by half the width inward gives the inner edge, e.g. width 2 gives an offset
		// of -1.
		Shape2 inner = ShapeOffset.Offset(outline, -width * 0.5f);
		if (filled)
		{
			return inner;
		}
		// Passes the same width as the inner offset, so a zero-width unfilled stroke gets an
		// outer offset of 0.375 against an inner offset of -0.375.
		return CombineOutline(width, outline, inner);
	}

	/// <summary>
	/// The outer offset is reversed and merged into inner. Every outer figure but the last is added
	/// as a figure of its own, while the last figure's items are inserted in order at the front of
	/// inner's first figure.
	/// </summary>
	private static Shape2 CombineOutline(float width, Shape2 outline, Shape2 inner)
	{
		Shape2 outer = ShapeOffset.Offset(outline, width * 0.5f);
		outer = ShapeUtil.Reverse(outer);
		for (int i = 0; i < ((Collection)outer).Count(); i++)
		{
			if (i != ((Collection)outer).Count() - 1)
			{
				((Collection)inner).Add(((Collection)outer).Get(i));
			}
			else
			{
				Figure last = (Figure)((Collection)outer).Get(i);
				Figure first = (Figure)((Collection)inner).Get(0);
				for (int j = 0; j < ((Collection)last).Count(); j++)
				{
					((Collection)first).Insert(j, ((Collection)last).Get(j));
				}
			}
		}
		return inner;
	}

	private void CleanUp()
	{
		RemoveCusps();
		RemoveDuplicates();
	}

	private void RemoveCusps()
	{
		System.Collections.ArrayList arrayList = FindCusps();
		for (int i = 0; i < arrayList.Count; i++)
		{
			// Each earlier removal shifts later vertices down by one, so i is subtracted; cusps at
			// 5 and 9 remove index 5 and then index 8.
			polygon.RemoveAt((int)arrayList[i] - i);
		}
	}

	private System.Collections.ArrayList FindCusps()
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int i = 0; i < cuspIndices.Count; i++)
		{
			int index = (int)cuspIndices[i];
			// The vertex after a candidate always exists, since AddSegment adds either another
			// control point or the end point after it.
			if (IsCusp(polygon.VertexAt(index - 1).Location(), polygon.VertexAt(index).Location(), polygon.VertexAt(index + 1).Location(), polygon.IsReversed()))
			{
				arrayList.Add(index);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Tests which side of the previous-to-next line the middle point lies on, against whether that
	/// line runs right to left; the reversed flag inverts the outcome.
	/// </summary>
	private static bool IsCusp(PointF previous, PointF current, PointF next, bool reversed)
	{
		LineSegment line = new LineSegment(previous, next);
		bool flag = !line.IsLeft(current);
		bool flag2 = previous.X - next.X > 0f;
		if (reversed)
		{
			return flag ^ flag2;
		}
		return !flag ^ flag2;
	}

	private void RemoveDuplicates()
	{
		if (polygon.Count() >= 2)
		{
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			int num = polygon.Count();
			// Only vertices 1 through count-2 are compared with their predecessor; indices are
			// gathered first and removed afterwards with the same shift correction.
			for (int i = 1; i < num - 1; i++)
			{
				if (PointComparer.AreEqual(polygon.VertexAt(i - 1).Location(), polygon.VertexAt(i).Location()))
				{
					arrayList.Add(i);
				}
			}
			for (int j = 0; j < arrayList.Count; j++)
			{
				polygon.RemoveAt((int)arrayList[j] - j);
			}
		}
		// Because the geometry is closed, a last vertex equal to the first is dropped.
		if (polygon.Count() > 2 && PointComparer.AreEqual(polygon.VertexAt(0).Location(), polygon.VertexAt(polygon.Count() - 1).Location()))
		{
			polygon.RemoveAt(polygon.Count() - 1);
		}
	}

	private static bool HasVisiblePaint(Shape2 shape)
	{
		if (shape.Stroke() != null && IsVisible(shape.Stroke().Paint()))
		{
			return true;
		}
		return IsVisible(shape.Fill());
	}

	/// <summary>
	/// Only a solid paint with alpha 0 counts as invisible; null is invisible, and any other paint
	/// type counts as visible.
	/// </summary>
	private static bool IsVisible(Paint paint)
	{
		if (paint != null)
		{
			SolidPaint solidPaint = paint as SolidPaint;
			if (solidPaint != null)
			{
				return solidPaint.Color().Alpha() != 0;
			}
			return true;
		}
		return false;
	}
}
