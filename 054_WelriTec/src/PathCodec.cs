/// <summary>
/// Fills in a default path segment list for a shape's property table, and packs segments to and
/// from 16-bit integers. ReadShapePath reads the path kind (324), the vertices (325) and the
/// segments (326). It removes 324 after reading it. It stores a built list under 326 only when
/// there are vertices and no segments yet. DecodePathSegment and EncodePathSegment use two layouts:
/// the type in the top 3 bits with a 13-bit count, or an escape type in the high byte with an 8-bit
/// count.
/// </summary>
internal class PathCodec
{
	/// <summary>
	/// 3-bit type values 5 and 6 (0xA000 and 0xC000 once shifted) mark the form where the whole
	/// high byte holds the type and only the low byte holds the count.
	/// </summary>
	private const int PathEscape = 5;

	private const int PathClientEscape = 6;

	private PathCodec()
	{
	}

	internal static void ReadShapePath(RtfListTable A_0)
	{
		PathSegment[] array = null;
        // When property 324 is absent, the path is treated as closed lines.
        WelriTec.Fields.Shape.EsShapePath esShapePath = WelriTec.Fields.Shape.EsShapePath.LinesClosed;
        object shapePathValue = A_0.iso(324);
        if (shapePathValue != null)
        {
            esShapePath = (WelriTec.Fields.Shape.EsShapePath)shapePathValue;
            A_0.Remove(324);
        }
		Coordinate[] array2 = (Coordinate[])A_0.iso(325);
        if (array2 == null || array2.Length == 0)
        {
            return;
        }
        array = (PathSegment[])A_0.iso(326);
        // A segment list that is already stored is kept unchanged.
        if (array != null && array.Length > 0)
        {
            return;
        }
        WelriTec.Fields.Shape.ShapeType shapeType = (WelriTec.Fields.Shape.ShapeType)A_0.iso(4155);
        if (shapeType == WelriTec.Fields.Shape.ShapeType.Arc)
        {
            // Arc shapes take the segments of the cached Arc type instead of the path kind.
            array = GetArcPathSegments();
        }
        else
        {
            switch (esShapePath)
            {
                case WelriTec.Fields.Shape.EsShapePath.Curves:
                    array = new PathSegment[3];
                    array[0] = new PathSegment(WelriTec.Fields.Shape.PathType.MoveTo, 0);
                    // Bezier curves share end points, so each curve after the first point uses
                    // three vertices; for example, 7 vertices give (7-1)/3 = 2 curves.
                    int num = (array2.Length - 1) / 3;
                    array[1] = new PathSegment(WelriTec.Fields.Shape.PathType.CurveTo, num);
                    array[2] = new PathSegment(WelriTec.Fields.Shape.PathType.End, 0);
                    break;
                case WelriTec.Fields.Shape.EsShapePath.CurvesClosed:
                    array = new PathSegment[4];
                    array[0] = new PathSegment(WelriTec.Fields.Shape.PathType.MoveTo, 0);
                    int num2 = (array2.Length - 1) / 3;
                    array[1] = new PathSegment(WelriTec.Fields.Shape.PathType.CurveTo, num2);
                    array[2] = new PathSegment(WelriTec.Fields.Shape.PathType.Close, 1);
                    array[3] = new PathSegment(WelriTec.Fields.Shape.PathType.End, 0);
                    break;
                case WelriTec.Fields.Shape.EsShapePath.LinesClosed:
                    array = new PathSegment[4];
                    array[0] = new PathSegment(WelriTec.Fields.Shape.PathType.MoveTo, 0);
                    // Each vertex after the first is a line end, so 5 vertices give 4 lines.
                    array[1] = new PathSegment(WelriTec.Fields.Shape.PathType.LineTo, array2.Length - 1);
                    array[2] = new PathSegment(WelriTec.Fields.Shape.PathType.Close, 1);
                    array[3] = new PathSegment(WelriTec.Fields.Shape.PathType.End, 0);
                    break;
                case WelriTec.Fields.Shape.EsShapePath.Lines:
                default:
                    array = CreateLinePathSegments(array2);
                    break;
            }
        }
        A_0.isr(326, array);
	}

	private static PathSegment[] GetArcPathSegments()
	{
		RtfListTable lowerUserProperties = ShapeTypeNames.GetCachedValue(WelriTec.Fields.Shape.ShapeType.Arc);
		return (PathSegment[])lowerUserProperties.iso(326);
	}

	private static PathSegment[] CreateLinePathSegments(Coordinate[] A_0)
	{
		return new PathSegment[3]
		{
			new PathSegment(WelriTec.Fields.Shape.PathType.MoveTo, 0),
			new PathSegment(WelriTec.Fields.Shape.PathType.LineTo, A_0.Length - 1),
			new PathSegment(WelriTec.Fields.Shape.PathType.End, 0)
		};
	}

	internal static PathSegment DecodePathSegment(int A_0)
	{
		// Example: 0x4003 gives type 2 and count 3, while 0xA105 has top bits 5, so it decodes as
		// type 0xA1 (161) with count 5.
		int type = (A_0 & 0xE000) >> 13;
		if (type == PathEscape || type == PathClientEscape)
		{
			type = (A_0 & 0xFF00) >> 8;
			return new PathSegment((WelriTec.Fields.Shape.PathType)type, A_0 & 0xFF);
		}
		return new PathSegment((WelriTec.Fields.Shape.PathType)type, A_0 & 0x1FFF);
	}

	internal static int EncodePathSegment(PathSegment A_0)
	{
		int result;
		// Types from 160 (0xA0) upward go into the high byte, so their top three bits come out as
		// 5 or 6 and DecodePathSegment reads them as escapes.
		if ((int)A_0.nqm() >= 160)
		{
			result = A_0.nqn();
			result |= (int)A_0.nqm() << 8;
		}
		else
		{
			result = A_0.nqn();
			result |= (int)A_0.nqm() << 13;
		}
		return result;
	}
}
