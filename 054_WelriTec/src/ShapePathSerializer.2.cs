/*
 * Builds a shape's path segment list (attribute 326) from its vertices (325) and path kind (324)
 * when segments are missing, and packs or unpacks one segment to and from an int. Arcs copy their
 * segments from the factory's default arc attributes.
 */
using WelriTec.Documents;
using WelriTec.Fields;

internal class ShapePathSerializer
{
	private const int ExtendedType1 = 5;

	private const int ExtendedType2 = 6;

	private ShapePathSerializer()
	{
	}

	internal static void LoadPathData(ShapeAttributes attributes)
	{
		// Used when attribute 324 is absent.
		Shape.EsShapePath path = Shape.EsShapePath.LinesClosed;
		object pathValue = attributes.ebg(324);
		if (pathValue != null)
		{
			path = (Shape.EsShapePath)pathValue;
			// Removed once read, even if the method later returns early.
			attributes.Remove(324);
		}

		PointValue[] vertices = (PointValue[])attributes.ebg(325);
		// Without vertices nothing is built and 326 is left as it was.
		if (vertices == null || vertices.Length == 0)
		{
			return;
		}

		PathSegment[] segments = (PathSegment[])attributes.ebg(326);
		// Existing non-empty segments are kept unchanged.
		if (segments != null && segments.Length > 0)
		{
			return;
		}

		ShapeType shapeType = (ShapeType)attributes.ebg(4155);
		if (shapeType == ShapeType.Arc)
		{
			// Arcs ignore the path kind.
			segments = GetArcSegments();
		}
		else
		{
			switch (path)
			{
				case Shape.EsShapePath.Lines:
					segments = CreateLineSegments(vertices);
					break;
				case Shape.EsShapePath.LinesClosed:
					segments = new PathSegment[4];
					segments[0] = new PathSegment(Shape.PathType.MoveTo, 0);
					// Four vertices give MoveTo point 0, three lines, Close, End.
					segments[1] = new PathSegment(Shape.PathType.LineTo, vertices.Length - 1);
					segments[2] = new PathSegment(Shape.PathType.Close, 1);
					segments[3] = new PathSegment(Shape.PathType.End, 0);
					break;
				case Shape.EsShapePath.Curves:
					segments = new PathSegment[3];
					segments[0] = new PathSegment(Shape.PathType.MoveTo, 0);
					// Each cubic curve takes three points after the start: 7 vertices give 2
					// curves, and any remainder is dropped.
					int curveCount = (vertices.Length - 1) / 3;
					segments[1] = new PathSegment(Shape.PathType.CurveTo, curveCount);
					segments[2] = new PathSegment(Shape.PathType.End, 0);
					break;
				case Shape.EsShapePath.CurvesClosed:
					segments = new PathSegment[4];
					segments[0] = new PathSegment(Shape.PathType.MoveTo, 0);
					int closedCurveCount = (vertices.Length - 1) / 3;
					segments[1] = new PathSegment(Shape.PathType.CurveTo, closedCurveCount);
					segments[2] = new PathSegment(Shape.PathType.Close, 1);
					segments[3] = new PathSegment(Shape.PathType.End, 0);
					break;
				// Unknown kinds are treated as open lines.
				default:
					segments = CreateLineSegments(vertices);
					break;
			}
		}

		attributes.SetAttr(326, segments);
	}

	private static PathSegment[] GetArcSegments()
	{
		ShapeAttributes arcAttributes = ShapeAttributeFactory.ist(ShapeType.Arc);
		return (PathSegment[])arcAttributes.ebg(326);
	}

	private static PathSegment[] CreateLineSegments(PointValue[] vertices)
	{
		PathSegment[] segments = new PathSegment[3];
		segments[0] = new PathSegment(Shape.PathType.MoveTo, 0);
		segments[1] = new PathSegment(Shape.PathType.LineTo, vertices.Length - 1);
		segments[2] = new PathSegment(Shape.PathType.End, 0);
		return segments;
	}

	internal static PathSegment DecodePathSegment(int value)
	{
		// Bits 13–15 hold the type and the low 13 bits the count: 0x4003 decodes to type 2, count
		// 3.
		int type = (value & 57344) >> 13;
		// Top bits 5 or 6 mark the extended form: type in bits 8–15, count in the low 8 bits.
		if (type == ExtendedType1 || type == ExtendedType2)
		{
			type = (value & 65280) >> 8;
			return new PathSegment((Shape.PathType)type, value & 255);
		}

		return new PathSegment((Shape.PathType)type, value & 8191);
	}

	internal static int EncodePathSegment(PathSegment segment)
	{
		int value;
		// Type 160 shifted by 8 is 0xA000, whose top three bits read as 5, so types 160–223
		// round-trip through the extended form.
		if ((int)segment.snh() >= 160)
		{
			value = segment.sni();
			value |= (int)segment.snh() << 8;
		}
		else
		{
			value = segment.sni();
			value |= (int)segment.snh() << 13;
		}

		return value;
	}
}
