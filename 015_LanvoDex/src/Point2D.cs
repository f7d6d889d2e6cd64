/// <summary>
/// Holds an integer X and Y pair; the operators count two points equal only when both coordinates
/// match.
/// </summary>
internal struct Point2D : IPoint2D
{
	public int X;

	public int Y;

	public Point2D(int x, int y)
	{
		X = x;
		Y = y;
	}

	public static bool operator ==(Point2D left, Point2D right)
	{
		if (left.X == right.X)
		{
			return left.Y == right.Y;
		}
		return false;
	}

	public static bool operator !=(Point2D left, Point2D right)
	{
		return !(left == right);
	}
}
