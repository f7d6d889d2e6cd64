/*
 * Supplies default segment lists for shape attribute sets, and packs path segments into integers
 * and back. LoadPathProperties writes a segment array under key 326 only when vertices exist and
 * no segments are stored yet. Arcs copy the default arc shape's segments, and the other shapes get
 * segments that match the stored path kind.
 */
using WelriTec.Fields.Shape;

internal class ShapePathBuilder
{
	// Fields
	private const int EscapeSegmentType = 5;
	/// <summary>
	/// These two type values in the top three bits switch decoding to a layout with the type in
	/// bits 8–15 and the count in bits 0–7.
	/// </summary>
	private const int ExtendedSegmentType = 6;

	// Methods
	private ShapePathBuilder()
	{
	}

	internal static void LoadPathProperties(ShapeAttributeSet propertyList)
	{
		EsShapePath shapePath = EsShapePath.LinesClosed;
		object shapePathObj = propertyList.isa(324);
		if (shapePathObj != null)
		{
			shapePath = (EsShapePath)shapePathObj;
			// The path kind is removed as soon as it is read, even when the method then returns
			// early.
			propertyList.Remove(324);
		}
		PathPoint[] vertices = (PathPoint[])propertyList.isa(325);
		if (vertices == null || vertices.Length == 0)
		{
			return;
		}
		PathSegment[] paths = (PathSegment[])propertyList.isa(326);
		if (paths != null && paths.Length > 0)
		{
			return;
		}
		ShapeType shapeType = (ShapeType)propertyList.isa(4155);
		if (shapeType == ShapeType.Arc)
		{
			paths = CreateDefaultArcPath();
		}
		else
		{
			switch (shapePath)
			{
				case EsShapePath.LinesClosed:
					paths = new PathSegment[4];
					paths[0] = new PathSegment(PathType.MoveTo, 0);
					paths[1] = new PathSegment(PathType.LineTo, vertices.Length - 1);
					paths[2] = new PathSegment(PathType.Close, 1);
					paths[3] = new PathSegment(PathType.End, 0);
					break;
				case EsShapePath.Curves:
					paths = new PathSegment[3];
					paths[0] = new PathSegment(PathType.MoveTo, 0);
					// Each curve uses three points after the start point, so 7 vertices give (7 -
					// 1) / 3 = 2 curves, and integer division drops any leftover points.
					paths[1] = new PathSegment(PathType.CurveTo, (vertices.Length - 1) / 3);
					paths[2] = new PathSegment(PathType.End, 0);
					break;
				case EsShapePath.CurvesClosed:
					paths = new PathSegment[4];
					paths[0] = new PathSegment(PathType.MoveTo, 0);
					paths[1] = new PathSegment(PathType.CurveTo, (vertices.Length - 1) / 3);
					paths[2] = new PathSegment(PathType.Close, 1);
					paths[3] = new PathSegment(PathType.End, 0);
					break;
				default:
					paths = CreateOpenLinePath(vertices);
					break;
			}
		}
		propertyList.isd(326, paths);
	}

	private static PathSegment[] CreateDefaultArcPath()
	{
		ShapeAttributeSet defaultAutoShape = ShapeFactory.guc(ShapeType.Arc);
		return (PathSegment[])defaultAutoShape.isa(326);
	}

	private static PathSegment[] CreateOpenLinePath(PathPoint[] vertices)
	{
		PathSegment[] path = new PathSegment[3];
		path[0] = new PathSegment(PathType.MoveTo, 0);
		path[1] = new PathSegment(PathType.LineTo, vertices.Length - 1);
		path[2] = new PathSegment(PathType.End, 0);
		return path;
	}

	internal static PathSegment DecodePathSegment(int value)
	{
		int type = (value & 57344) >> 13;
		if (type == EscapeSegmentType || type == ExtendedSegmentType)
		{
			type = (value & 65280) >> 8;
			return new PathSegment((PathType)type, value & 255);
		}
		return new PathSegment((PathType)type, value & 8191);
	}

	internal static int EncodePathSegment(PathSegment pathElem)
	{
		// The count is not masked, so it must fit in 13 bits, or in 8 bits for types of 160 and
		// above. For example, type 160 with count 2 packs to 0xA002, whose top three bits are 5,
		// so decoding takes the escape branch.
		int num;
		if ((int)pathElem.PathType() >= 160)
		{
			num = pathElem.Count();
			num |= (int)pathElem.PathType() << 8;
		}
		else
		{
			num = pathElem.Count();
			num |= (int)pathElem.PathType() << 13;
		}
		return num;
	}
}
