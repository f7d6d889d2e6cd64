/*
 * Turns a drawing element into an element list holding one point polygon. A stroked element is
 * first reworked into outline shapes. The visitor callbacks then gather its points into a single
 * polygon, recording each control point's index as a candidate corner. Finish drops removable
 * corners and repeated points before adding the polygon to the result. Build then reconciles the
 * result with the clip element's polygon, applies any transform and sets a flag. Initialize must
 * run before the Visit callbacks, because it creates the polygon and corner list they fill.
 */
using System.Collections;
using System.Drawing;

internal class PolygonBuilder : ShapeVisitor
{
	/// <summary>
	/// Holds the polygon indices of control points added by VisitSequence, stored in increasing
	/// order.
	/// </summary>
	private ArrayList cornerIndices;

	private readonly FillFactory fillFactory = new FillFactory();

	private PointPolygon polygon;

	/// <summary>
	/// Replaced by each Build call; Finish adds or merges the simplified polygon into it.
	/// </summary>
	private ElementList result;

	internal static ElementList CreateFrom(DrawingElement A_0)
	{
		return new PolygonBuilder().Build(A_0);
	}

	public override void Initialize(BrushTransform A_0)
	{
		polygon = new PointPolygon();
		cornerIndices = new ArrayList();
	}

	public override void Finish(BrushTransform A_0)
	{
		Simplify();
		result.AddOrMerge(polygon);
	}

	public override void Visit(CurvePath A_0)
	{
		polygon.AppendPoints(A_0.GetPoints(), true);
	}

	public override void VisitSequence(CurveSet A_0)
	{
		ElementStyle style = A_0.GetStyle();
		BezierSegment[] segments = style.GetSegments();
		for (int i = 0; i < segments.Length; i++)
		{
			polygon.AddPoint(segments[i].GetStartPoint());
			polygon.AddPoint(segments[i].GetControlPoint());
			// The control point was just added, so Count - 1 is its index. It always has a start
			// point before it and another point after it.
			cornerIndices.Add(polygon.Count - 1);
		}
		polygon.AddPoint(segments[segments.Length - 1].GetEndPoint());
	}

	/// <summary>
	/// When neither the pen nor the fill brush is visible, traversal, clipping and transform are
	/// all skipped and a list with one empty polygon is returned. The clip element is built
	/// recursively, and only its first polygon is used.
	/// </summary>
	private ElementList Build(DrawingElement A_0)
	{
		result = new ElementList();
		DrawingElement prepared = PrepareOutline(A_0);
		if (!HasVisiblePaint(prepared))
		{
			return new ElementList(new PointPolygon());
		}
		((IVisitable)prepared).Accept(this);
		if (A_0.GetClip() != null)
		{
			ElementList clipList = CreateFrom(A_0.GetClip());
			PointPolygon clipPolygon = clipList.Count > 0 ? clipList.GetPolygon(0) : null;
			if (clipPolygon != null)
			{
				result.Reconcile(clipPolygon);
			}
		}
		if (TransformMatrix.NotEquals(A_0.GetTransform(), null))
		{
			result.ApplyVisitor(A_0.GetTransform());
		}
		result.ApplyFlag(true);
		return result;
	}

	/// <summary>
	/// Without a pen, the element is used as is. Otherwise a copy is made with a black brush and a
	/// pen of width 1. The shape counts as filled when it has a fill brush or is closed. A filled
	/// shape with zero pen width returns the copy unchanged. Any other case offsets the copy by
	/// minus half the width; a zero width on an open shape uses 0.75, giving an offset of -0.375.
	/// Open shapes then also get the opposite offset merged in.
	/// </summary>
	private DrawingElement PrepareOutline(DrawingElement A_0)
	{
		if (A_0.GetPen() == null)
		{
			return A_0;
		}
		DrawingElement outline = fillFactory.CreateCopy(A_0, false, false);
		outline.SetBrush(new BrushOperation(ArgbColor.Black));
		outline.GetPen().SetWidth(1f);
		bool filled = A_0.GetFillBrush() != null ? true : A_0.IsClosed();
		float width = A_0.GetPen().GetWidth() == 0f ? 0.75f : A_0.GetPen().GetWidth();
		if (filled && A_0.GetPen().GetWidth() == 0f)
		{
			return outline;
		}
		DrawingElement dashed = DashingVisitor.DashWithOffset(outline, -width * 0.5f);
		if (filled)
		{
			return dashed;
		}
		return MergeOutline(A_0.GetPen().GetWidth(), outline, dashed);
	}

	/// <summary>
	/// Offsets A_1 by +A_0/2 and wraps it with ReversingVisitor. It then appends every child except
	/// the last to A_2. The last child's own children are inserted in order at the front of A_2's
	/// first child. A_2 is changed in place and returned.
	/// </summary>
	private static DrawingElement MergeOutline(float A_0, DrawingElement A_1, DrawingElement A_2)
	{
		DrawingElement reversed = DashingVisitor.DashWithOffset(A_1, A_0 * 0.5f);
		reversed = ReversingVisitor.WrapElement(reversed);
		ElementContainer source = (ElementContainer)reversed;
		ElementContainer target = (ElementContainer)A_2;
		for (int i = 0; i < source.GetCount(); i++)
		{
			if (i != source.GetCount() - 1)
			{
				target.AddChild(source.GetChild(i));
			}
			else
			{
				BrushTransform lastGroup = (BrushTransform)(object)source.GetChild(i);
				BrushTransform firstGroup = (BrushTransform)(object)target.GetChild(0);
				for (int j = 0; j < ((ElementContainer)lastGroup).GetCount(); j++)
				{
					((ElementContainer)firstGroup).InsertChild(j, ((ElementContainer)lastGroup).GetChild(j));
				}
			}
		}
		return A_2;
	}

	private void Simplify()
	{
		RemoveCorners();
		RemoveDuplicatePoints();
	}

	private void RemoveCorners()
	{
		ArrayList corners = FindRemovableCorners();
		for (int i = 0; i < corners.Count; i++)
		{
			// Corner indices ascend, so subtracting i accounts for points already removed: corners
			// 3 and 7 are removed at 3, then at 6.
			polygon.RemovePointAt((int)corners[i] - i);
		}
	}

	private ArrayList FindRemovableCorners()
	{
		ArrayList corners = new ArrayList();
		for (int i = 0; i < cornerIndices.Count; i++)
		{
			int index = (int)cornerIndices[i];
			if (IsRemovableCorner(polygon.GetPoint(index - 1).GetLocation(), polygon.GetPoint(index).GetLocation(), polygon.GetPoint(index + 1).GetLocation(), polygon.IsClockwise))
			{
				corners.Add(index);
			}
		}
		return corners;
	}

	/// <summary>
	/// Tests whether A_1 is outside the line from A_0 to A_2, and whether that line runs toward
	/// smaller X. For a clockwise polygon, the corner is removable when exactly one of these holds.
	/// Otherwise both must match.
	/// </summary>
	private static bool IsRemovableCorner(PointF A_0, PointF A_1, PointF A_2, bool A_3)
	{
		LineSegment2 line = new LineSegment2(A_0, A_2);
		bool outside = !line.Contains(A_1);
		bool descending = A_0.X - A_2.X > 0f;
		if (A_3)
		{
			return outside ^ descending;
		}
		if (descending)
		{
			return outside;
		}
		return !outside;
	}

	private void RemoveDuplicatePoints()
	{
		if (polygon.Count < 2)
		{
			return;
		}
		ArrayList duplicates = new ArrayList();
		int count = polygon.Count;
		// Count is captured before any removal, and the indices are shifted as in RemoveCorners.
		for (int i = 1; i < count; i++)
		{
			if (GeometryMath2.PointsEqual(polygon.GetPoint(i - 1).GetLocation(), polygon.GetPoint(i).GetLocation()))
			{
				duplicates.Add(i);
			}
		}
		for (int j = 0; j < duplicates.Count; j++)
		{
			polygon.RemovePointAt((int)duplicates[j] - j);
		}
		// Drops a closing point that repeats the first one, keeping at least two points.
		if (polygon.Count > 2 && GeometryMath2.PointsEqual(polygon.GetPoint(0).GetLocation(), polygon.GetPoint(polygon.Count - 1).GetLocation()))
		{
			polygon.RemovePointAt(polygon.Count - 1);
		}
	}

	private static bool HasVisiblePaint(DrawingElement A_0)
	{
		if (A_0.GetPen() != null && IsVisible(A_0.GetPen().GetBrush()))
		{
			return true;
		}
		return IsVisible(A_0.GetFillBrush());
	}

	/// <summary>
	/// Null brushes are invisible and non-solid brushes count as visible. A solid brush is visible
	/// only when its alpha is non-zero.
	/// </summary>
	private static bool IsVisible(Brush2 A_0)
	{
		if (A_0 == null)
		{
			return false;
		}
		SolidBrush2 solid = A_0 as SolidBrush2;
		if (solid == null)
		{
			return true;
		}
		return solid.GetColor().GetAlpha() != 0;
	}
}
