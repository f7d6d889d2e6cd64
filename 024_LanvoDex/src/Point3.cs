/// <summary>
/// An immutable integer point with value equality. Equals accepts only exact Point3 instances, not
/// subclasses, and then defers to IsEqualTo, which compares both coordinates. The hash combines Y ×
/// 397 with X by XOR, so equal points hash alike; for example, (1, 2) gives 794 ^ 1 = 795.
/// </summary>
internal class Point3
{
    private readonly int x;

    private readonly int y;

    public Point3(int A_0, int A_1)
    {
        y = A_1;
        x = A_0;
    }

    public int X
    {
        get
        {
            return x;
        }
    }

    public int Y
    {
        get
        {
            return y;
        }
    }

    public bool IsEqualTo(Point3 A_0)
    {
        if (object.ReferenceEquals(null, A_0))
        {
            return false;
        }
        if (object.ReferenceEquals(this, A_0))
        {
            return true;
        }
        if (A_0.y != y)
        {
            return false;
        }
        return A_0.x == x;
    }

    public override bool Equals(object A_0)
    {
        if (object.ReferenceEquals(null, A_0))
        {
            return false;
        }
        if (object.ReferenceEquals(this, A_0))
        {
            return true;
        }
        if (A_0.GetType() != typeof(Point3))
        {
            return false;
        }
        return IsEqualTo((Point3)A_0);
    }

    public override int GetHashCode()
    {
        // In the default unchecked context, a large Y wraps around here instead of throwing.
        return (y * 397) ^ x;
    }
}
