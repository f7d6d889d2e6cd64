/// <summary>
/// Integer point with public, writable X and Y; the equality operators report two points equal only
/// when both X and Y match.
/// </summary>
internal struct Point2 : IPoint
{
    public int X;

    public int Y;

    public Point2(int x, int y)
    {
        X = x;
        Y = y;
    }

    public static bool operator ==(Point2 left, Point2 right)
    {
        if (left.X == right.X)
        {
            return left.Y == right.Y;
        }
        return false;
    }

    public static bool operator !=(Point2 left, Point2 right)
    {
        return !(left == right);
    }
}
