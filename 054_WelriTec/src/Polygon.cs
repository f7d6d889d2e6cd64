/*
 * Keeps an ordered ring of vertex objects of type we in an ArrayList and offers editing,
 * orientation, transforms and geometric queries over it. Constructors wrap each PointF in a new
 * we. Most queries work on a fresh PointF copy from ToPointArray: IsClockwise, the
 * point-in-polygon test, Clone and the integer conversion. Transform, SetClockwise and
 * MakeVerticesSimple change the stored vertices in place. The extreme-index properties read the
 * stored vertices directly.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;

using VertexType = WelriTec.Fields.Shape.Ps.Wrapping.VertexType;

internal class Polygon
{
    private readonly ArrayList vertices;

    /// <summary>
    /// Builds an empty polygon; on it the index queries return 0 and GetRotated returns an empty
    /// list.
    /// </summary>
    internal Polygon() : this(new PointF[0])
    {
    }

    /// <summary>
    /// Corners go in the order top-left, top-right, bottom-right, bottom-left.
    /// </summary>
    internal Polygon(RectangleF bounds) : this(new[]
    {
        new PointF(bounds.Left, bounds.Top),
        new PointF(bounds.Right, bounds.Top),
        new PointF(bounds.Right, bounds.Bottom),
        new PointF(bounds.Left, bounds.Bottom)
    })
    {
    }

    internal Polygon(PointF[] points)
    {
        // A null array is rejected before any storage is allocated.
        if (points == null) throw new NullReferenceException(BookmarkStart.b("Ê", 15));
        vertices = new ArrayList(points.Length);
        for (int index = 0; index < points.Length; index++)
        {
            we vertex = new we(points[index]);
            Add(vertex);
        }
    }

    /// <summary>
    /// Builds the ring in the given order, then reverses it only if its orientation differs from
    /// the one asked for.
    /// </summary>
    internal Polygon(PointF[] points, bool clockwise) : this(points)
    {
        SetClockwise(clockwise);
    }

    internal void SetClockwise(bool clockwise)
    {
        // Orientation is recomputed from the current points, so a second call with the same value
        // changes nothing.
        if (IsClockwise == clockwise) return;
        vertices.Reverse();
    }

    /// <summary>
    /// With asPoints true every item must be a PointF, or ToArray throws. Otherwise the items are
    /// stored as they are, and must already be we objects because the indexer casts each element
    /// back.
    /// </summary>
    internal void AddRange(ArrayList items, bool asPoints)
    {
        if (asPoints) AddPoints((PointF[])items.ToArray(typeof(PointF)));
        else vertices.AddRange(items);
    }

    internal void AddPoints(PointF[] points)
    {
        we[] newVertices = new we[points.Length];
        for (int index = 0; index < points.Length; index++) newVertices[index] = new we(points[index]);
        vertices.AddRange(newVertices);
    }

    /// <summary>
    /// This goes straight to ArrayList, which also accepts index == Count and so appends; Insert
    /// below does not.
    /// </summary>
    internal void InsertRange(int index, ArrayList items)
    {
        vertices.InsertRange(index, items);
    }

    internal void Add(PointF point)
    {
        Add(new we(point));
    }

    internal void Add(we vertex)
    {
        vertices.Add(vertex);
    }

    internal void Insert(int index, we vertex)
    {
        // index == Count is rejected, so Insert cannot append; use Add for that.
        if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException(BookmarkStart.b("ê", 15));
        vertices.Insert(index, vertex);
    }

    internal void RemoveAt(int index)
    {
        if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException(BookmarkStart.b("È", 13));
        vertices.RemoveAt(index);
    }

    internal int IndexOf(we vertex)
    {
        return vertices.IndexOf(vertex);
    }

    /// <summary>
    /// Returns the same vertex references reordered to start at startIndex. With Count 4 and
    /// startIndex 2 the order is 2, 3, 0, 1.
    /// </summary>
    internal ArrayList GetRotated(int startIndex)
    {
        ArrayList result = new ArrayList(Count);
        for (int index = 0; index < Count; ++index) result.Add(this[WrapIndex(startIndex + index)]);
        return result;
    }

    internal int WrapIndex(int index)
    {
        // Only non-negative indexes wrap: with Count 4, 5 gives 1 but -1 stays -1, which the
        // indexer rejects. A Count of 0 makes % throw DivideByZeroException.
        return index % Count;
    }

    internal PointF[] ToPointArray()
    {
        PointF[] points = new PointF[vertices.Count];
        for (int index = 0; index < vertices.Count; ++index)
        {
            PointF point = ((we)vertices[index]).ᜁ();
            points[index] = new PointF(point.X, point.Y);
        }
        return points;
    }

    internal Point[] ToPoints()
    {
        PointF[] points = ToPointArray();
        Point[] result = new Point[points.Length];
        for (int index = 0; index < points.Length; ++index) result[index] = UnitConverter.PointFToPoint(points[index]);
        return result;
    }

    internal void Transform(TransformMatrix matrix)
    {
        // A null or identity matrix leaves the vertices untouched.
        if (matrix == null || matrix.IsIdentity) return;
        foreach (we vertex in vertices)
            vertex.ᜀ(matrix.TransformPoint(vertex.ᜁ()));
    }

    internal void Scale(float scaleX, float scaleY)
    {
        // Scales about the coordinate origin; the matrix is built from scaleX and scaleY with zero
        // for every other term.
        Transform(new TransformMatrix(scaleX, 0.0f, 0.0f, scaleY, 0.0f, 0.0f));
    }

    internal bool Contains(PointF point)
    {
        return Contains(ToPointArray(), point);
    }

    internal void MakeVerticesSimple()
    {
        foreach (we vertex in vertices)
            vertex.ᜀ(VertexType.Simple);
    }

    /// <summary>
    /// An empty polygon returns true.
    /// </summary>
    internal bool AllVerticesOfType(VertexType type)
    {
        foreach (we vertex in vertices)
        {
            if (vertex.ᜃ() != type)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Even-odd crossing test that counts edges lying below the point (greater Y) at the point's X.
    /// The half-open range (min X, max X] stops a shared vertex from being counted twice, and
    /// vertical edges never count. Unit square, point (0.5, 0.5): only the edge at Y = 1 counts, so
    /// the result is inside.
    /// </summary>
    internal static bool Contains(PointF[] points, PointF point)
    {
        bool inside = false;
        if (points.Length < 3) return false;
        // Starting from the last point closes the ring with the edge from last to first.
        PointF previous = new PointF(points[points.Length - 1].X, points[points.Length - 1].Y);
        for (int index = 0; index < points.Length; ++index)
        {
            PointF current = new PointF(points[index].X, points[index].Y);
            PointF left;
            PointF right;
            if (current.X > previous.X)
            {
                left = previous;
                right = current;
            }
            else
            {
                left = current;
                right = previous;
            }
            // right.X - left.X is positive here, so the product inequality means the point's Y is
            // less than the edge's Y at point.X.
            if ((current.X < point.X && point.X <= previous.X || previous.X < point.X && point.X <= current.X) && (point.Y - left.Y) * (right.X - left.X) < (right.Y - left.Y) * (point.X - left.X))
                inside = !inside;
            previous = current;
        }
        return inside;
    }

    internal Polygon Clone()
    {
        // The copy is rebuilt from the points alone, as new we objects.
        return new Polygon(ToPointArray());
    }

    internal int Count
    {
        get
        {
            return vertices.Count;
        }
    }

    internal int GetVertexCount()
    {
        return Count;
    }

    internal we GetVertex(int index)
    {
        return this[index];
    }

    internal we this[int index]
    {
        get
        {
            if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException(BookmarkStart.b("Ô", 8));
            return (we)vertices[index];
        }
        set
        {
            if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException(BookmarkStart.b("à", 15));
            vertices[index] = value;
        }
    }

    internal bool IsClockwise
    {
        get
        {
            return GeometryHelper2.IsClockwise(ToPointArray());
        }
    }

    /// <summary>
    /// Finds the leftmost vertex and breaks X ties by the smaller Y. For (0,5), (0,2), (3,1) the
    /// result is 1.
    /// </summary>
    internal int MinXIndex
    {
        get
        {
            int result = 0;
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            for (int index = 0; index < Count; ++index)
            {
                PointF point = this[index].ᜁ();
                if (point.X < minX)
                {
                    minX = point.X;
                    minY = point.Y;
                    result = index;
                }
                else
                {
                    if (point.X == minX && point.Y < minY)
                    {
                        minX = point.X;
                        minY = point.Y;
                        result = index;
                    }
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Ties keep the first index because the test is strict; there is no Y tie-break here.
    /// </summary>
    internal int MaxXIndex
    {
        get
        {
            int result = 0;
            float maxX = float.MinValue;
            for (int index = 0; index < Count; ++index)
            {
                PointF point = this[index].ᜁ();
                if (point.X > maxX)
                {
                    maxX = point.X;
                    result = index;
                }
            }
            return result;
        }
    }

    internal int MinYIndex
    {
        get
        {
            int result = 0;
            float minY = float.MaxValue;
            for (int index = 0; index < Count; ++index)
            {
                PointF point = this[index].ᜁ();
                if (point.Y < minY)
                {
                    minY = point.Y;
                    result = index;
                }
            }
            return result;
        }
    }

    internal int MaxYIndex
    {
        get
        {
            int result = 0;
            float maxY = float.MinValue;
            for (int index = 0; index < Count; ++index)
            {
                PointF point = this[index].ᜁ();
                if (point.Y > maxY)
                {
                    maxY = point.Y;
                    result = index;
                }
            }
            return result;
        }
    }
}
