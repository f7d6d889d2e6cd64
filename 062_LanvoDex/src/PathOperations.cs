/// <summary>
/// Builds path segments for the document that the path belongs to. Each operation updates the
/// document's current point and converts it to page coordinates through the header. It then appends
/// the segment to the metrics list and returns it.
/// </summary>
internal class PathOperations
{
	/// <summary>
	/// The offset is applied to the current point before conversion, so the returned point is in
	/// page coordinates.
	/// </summary>
	public static Point2D RelativeMove(sprẋ path, double x, double y)
	{
		FontDocument document = path.IsOpen().ᜀ();
		double dx = x;
		double dy = y;
		document.SetPlatform(new PointD(document.Platform().GetX() + dx, document.Platform().GetY() + dy));
		document.Header().ᜁ(document.Platform().GetX(), document.Platform().GetY(), out var pageX, out var pageY);
		Point2D point = new Point2D(pageX, pageY);
		document.Metrics().ᜀ().ᜀ(point);
		return point;
	}

	/// <summary>
	/// Sets the current point to (x, y) itself rather than offsetting it.
	/// </summary>
	public static sprῤ AbsoluteLine(sprẋ path, double x, double y)
	{
		FontDocument document = path.IsOpen().ᜀ();
		double targetX = x;
		double targetY = y;
		document.SetPlatform(new PointD(targetX, targetY));
		document.Header().ᜁ(document.Platform().GetX(), document.Platform().GetY(), out var pageX, out var pageY);
		sprῤ line = new sprῤ(pageX, pageY);
		document.Metrics().ᜀ().ᜀ(line);
		return line;
	}

	public static sprῤ RelativeLine(sprẋ path, double x, double y)
	{
		FontDocument document = path.IsOpen().ᜀ();
		double dx = x;
		double dy = y;
		document.SetPlatform(new PointD(document.Platform().GetX() + dx, document.Platform().GetY() + dy));
		document.Header().ᜁ(document.Platform().GetX(), document.Platform().GetY(), out var pageX, out var pageY);
		sprῤ line = new sprῤ(pageX, pageY);
		document.Metrics().ᜀ().ᜀ(line);
		return line;
	}

	/// <summary>
	/// Each offset is relative to the previous point, not to the start. From (10,0), offsets (1,0),
	/// (1,0) and (1,0) give (11,0), (12,0) and (13,0), and only (13,0) becomes the current point.
	/// </summary>
	public static ReadOnlyMatrix RelativeCurve(sprẋ path, double dx1, double dy1, double dx2, double dy2, double dx3, double dy3)
	{
		FontDocument document = path.IsOpen().ᜀ();
		double startX = document.Platform().GetX();
		double startY = document.Platform().GetY();
		double x1 = startX + dx1;
		double y1 = startY + dy1;
		double x2 = x1 + dx2;
		double y2 = y1 + dy2;
		double x3 = x2 + dx3;
		double y3 = y2 + dy3;
		document.SetPlatform(new PointD(x3, y3));
		document.Header().ᜁ(x1, y1, out var pageX1, out var pageY1);
		document.Header().ᜁ(x2, y2, out var pageX2, out var pageY2);
		document.Header().ᜁ(x3, y3, out var pageX3, out var pageY3);
		ReadOnlyMatrix curve = new ReadOnlyMatrix(pageX1, pageY1, pageX2, pageY2, pageX3, pageY3);
		document.Metrics().ᜀ().ᜀ(curve);
		return curve;
	}

	/// <summary>
	/// Scans the segment list from the end for the latest Point2D and appends a Bounds2 at its
	/// coordinates. If there is none, it returns null and appends nothing.
	/// </summary>
	internal static Bounds2 ConvertMoveSegments(sprẋ path)
	{
		FontDocument document = path.IsOpen().ᜀ();
		Bounds2 result = null;
		int index = document.Metrics().ᜀ().Count - 1;
		while (true)
		{
			if (index >= 0)
			{
				if (document.Metrics().ᜀ().ᜀ(index) is Point2D)
				{
					break;
				}
				index--;
				continue;
			}
			return result;
		}
		Point2D point = (Point2D)document.Metrics().ᜀ().ᜀ(index);
		result = new Bounds2(point.X(), point.Y());
		document.Metrics().ᜀ().ᜀ(result);
		return result;
	}
}
