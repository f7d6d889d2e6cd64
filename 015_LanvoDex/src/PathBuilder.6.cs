/// <summary>
/// Builds segments in a content context's current path from move, point and curve operators given
/// as absolute or relative coordinates. Each method updates the path's current point in
/// untransformed coordinates, maps the point through the path matrix, and appends a segment holding
/// the transformed coordinates to the current figure. Calls must therefore follow the operator
/// order of the content.
/// </summary>
internal class PathBuilder
{
	public static MoveSegment TranslatePoint(ContentContext context, double dx, double dy)
	{
		PathContext procedure = context.State().Path();
		// The offset is applied to the untransformed current point, which is stored before
		// transforming, so later relative calls chain from it.
		procedure.SetCurrentPoint(new PointD(procedure.CurrentPoint().X() + dx, procedure.CurrentPoint().Y() + dy));
		double ox, oy;
		procedure.Matrix().Transform(procedure.CurrentPoint().X(), procedure.CurrentPoint().Y(), out ox, out oy);
		MoveSegment result = new MoveSegment(ox, oy);
		procedure.Figure().Segments().Append(result);
		return result;
	}

	public static Anchor SetPoint(ContentContext context, double x, double y)
	{
		PathContext procedure = context.State().Path();
		procedure.SetCurrentPoint(new PointD(x, y));
		double ox, oy;
		procedure.Matrix().Transform(procedure.CurrentPoint().X(), procedure.CurrentPoint().Y(), out ox, out oy);
		Anchor result = new Anchor(ox, oy);
		procedure.Figure().Segments().Append(result);
		return result;
	}

	public static Anchor TranslateLocation(ContentContext context, double dx, double dy)
	{
		PathContext procedure = context.State().Path();
		procedure.SetCurrentPoint(new PointD(procedure.CurrentPoint().X() + dx, procedure.CurrentPoint().Y() + dy));
		double ox, oy;
		procedure.Matrix().Transform(procedure.CurrentPoint().X(), procedure.CurrentPoint().Y(), out ox, out oy);
		Anchor result = new Anchor(ox, oy);
		procedure.Figure().Segments().Append(result);
		return result;
	}

	public static CurveSegment CurveTo(ContentContext context, double dx1, double dy1, double dx2, double dy2, double dx3, double dy3)
	{
		PathContext procedure = context.State().Path();
		double x = procedure.CurrentPoint().X();
		double y = procedure.CurrentPoint().Y();
		// Each delta is relative to the previous point, not to the start; from x 10, deltas of 1,
		// 2 and 3 give points at x 11, 13 and 16.
		double x1 = x + dx1;
		double y1 = y + dy1;
		double x2 = x1 + dx2;
		double y2 = y1 + dy2;
		double x3 = x2 + dx3;
		double y3 = y2 + dy3;
		procedure.SetCurrentPoint(new PointD(x3, y3));
		double tx1;
		double tx2;
		double tx3;
		double ty1;
		procedure.Matrix().Transform(x1, y1, out tx1, out ty1);
		double ty2;
		procedure.Matrix().Transform(x2, y2, out tx2, out ty2);
		double ty3;
		procedure.Matrix().Transform(x3, y3, out tx3, out ty3);
		CurveSegment result = new CurveSegment(tx1, ty1, tx2, ty2, tx3, ty3);
		procedure.Figure().Segments().Append(result);
		return result;
	}

	internal static LineSegment CollectSegments(ContentContext context)
	{
		PathContext procedure = context.State().Path();
		LineSegment result = null;
		// Searches backward for the latest MoveSegment only, skipping Anchor segments, and appends
		// a line back to its already transformed coordinates. When no move is found it appends
		// nothing and returns null. The current point is left unchanged.
		for (int index = procedure.Figure().Segments().Count - 1; index >= 0; index--)
		{
			if (procedure.Figure().Segments()[index] is MoveSegment)
			{
				MoveSegment move = (MoveSegment)procedure.Figure().Segments()[index];
				result = new LineSegment(move.X(), move.Y());
				procedure.Figure().Segments().Append(result);
				break;
			}
		}
		return result;
	}
}
