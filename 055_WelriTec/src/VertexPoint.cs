/*
 * Holds a 2D point with a vertex type and gives it value equality. Two instances are equal only
 * when both type and point match.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Fields.Shape.Ps.Wrapping;

internal class VertexPoint
{
    private VertexType kind;
    private PointF point;

    /// <summary>
    /// Kind defaults to VertexType.Simple.
    /// </summary>
    internal VertexPoint(PointF point) : this(point, VertexType.Simple)
    {
    }

    internal VertexPoint(PointF point, VertexType kind)
    {
        this.Point = point;
        this.Kind = kind;
    }

    internal VertexType Kind
    {
        get
        {
            return this.kind;
        }
        set
        {
            this.kind = value;
        }
    }

    internal PointF Point
    {
        get
        {
            return this.point;
        }
        set
        {
            this.point = value;
        }
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj))
        {
            return false;
        }
        if (ReferenceEquals(this, obj))
        {
            return true;
        }
        // The exact type check means a subclass instance never equals a VertexPoint.
        if (obj.GetType() != typeof(VertexPoint))
        {
            return false;
        }
        return this.IsEqualTo((VertexPoint)obj);
    }

    public bool IsEqualTo(VertexPoint other)
    {
        if (ReferenceEquals(null, other))
        {
            return false;
        }
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        // Compares kind first and checks the point only when the kinds match.
        if (object.Equals(other.kind, this.kind))
        {
            return other.point.Equals(this.point);
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Mixes kind, scaled by 397, with the point's hash by XOR. Equal instances share both kind
        // and point, so they get equal hashes.
        return (int)this.kind * 397 ^ this.point.GetHashCode();
    }

    public override string ToString()
    {
        return this.kind + BookmarkStart.DecryptString("", 13) + this.point;
    }
}
