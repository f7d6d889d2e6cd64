/*
 * Keeps an ordered list of PathVertex objects that forms a closed polygon, built from a point
 * array, a rectangle or nothing. It offers edits, in-place transforms and queries such as
 * orientation, containment and extreme vertices. The list is an untyped ArrayList: AddRange
 * without asPoints and InsertRange add items unchecked, while the indexer casts each item to
 * PathVertex when it is read. Queries read coordinates through GetPoints or the indexer, so they
 * always see the current vertices.
 */
using System.Collections;
using System.Drawing;

/// <summary>
/// Wrap polygon.
/// </summary>
internal class PolygonPath
{
    /// <summary>
    /// Internal data.
    /// </summary>
    private readonly ArrayList vertices;

    /// <summary>
    /// Passes an empty array, so the vertex list exists and Count is 0.
    /// </summary>
    internal PolygonPath()
        : this(new PointF[0])
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    internal PolygonPath(RectangleF rect)
        : this(new PointF[]
		{
			new PointF(rect.Left, rect.Top),
			new PointF(rect.Right, rect.Top),
			new PointF(rect.Right, rect.Bottom),
			new PointF(rect.Left, rect.Bottom)
		})
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    internal PolygonPath(PointF[] points)
    {
        // A null array throws NullReferenceException before the vertex list is created.
        if (points != null)
        {
            vertices = new ArrayList(points.Length);
            for (int i = 0; i < points.Length; i++)
            {
                // Each point is wrapped in its own new PathVertex.
                PathVertex value = new PathVertex(points[i]);
                AddVertex(value);
            }
            return;
        }
        throw new System.NullReferenceException(Spire.CompoundFile.Doc.ClipboardData.b("", 6));
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    internal PolygonPath(PointF[] points, bool clockwise)
        : this(points)
    {
        // Orientation is fixed only after every vertex is added, because IsClockwise reads the
        // whole point list.
        EnsureOrientation(clockwise);
    }

    /// <summary>
    /// Convert direction between clock wise and counter clock wise.
    /// </summary>
    internal void EnsureOrientation(bool clockwise)
    {
        // Reversing the list flips the winding, for example A, B, C becomes C, B, A.
        if (IsClockwise == clockwise)
        {
            return;
        }
        vertices.Reverse();
    }

    /// <summary>
    /// Add
    /// </summary>
    internal void AddRange(System.Collections.ArrayList items, bool asPoints)
    {
        // With asPoints set, every item must be a boxed PointF or ToArray throws
        // InvalidCastException. Otherwise items are added as they are, and the indexer will later
        // cast them to PathVertex.
        if (asPoints)
        {
            AddPoints((System.Drawing.PointF[])items.ToArray(typeof(System.Drawing.PointF)));
            return;
        }
        vertices.AddRange(items);
    }

    /// <summary>
    /// Add
    /// </summary>
    internal void AddPoints(System.Drawing.PointF[] points)
    {
        PathVertex[] array = new PathVertex[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            array[i] = new PathVertex(points[i]);
        }
        vertices.AddRange(array);
    }

    /// <summary>
    /// Insert
    /// </summary>
    /// <param name="index">Location</param>
    internal void InsertRange(int index, System.Collections.ArrayList items)
    {
        // There is no bounds check of its own here: ArrayList throws for an index outside 0 to
        // Count, and an index equal to Count appends.
        vertices.InsertRange(index, items);
    }

    /// <summary>
    /// Add
    /// </summary>
    internal void Add(System.Drawing.PointF point)
    {
        AddVertex(new PathVertex(point));
    }

    /// <summary>
    /// Add
    /// </summary>
    internal void AddVertex(PathVertex vertex)
    {
        vertices.Add(vertex);
    }

    /// <summary>
    /// Insert
    /// </summary>
    internal void InsertAt(int index, PathVertex vertex)
    {
        // An index equal to Count is rejected, so InsertAt cannot append; AddVertex does that.
        if (index < 0 || index >= Count)
        {
            throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
        }
        vertices.Insert(index, vertex);
    }

    /// <summary>
    /// Remove
    /// </summary>
    internal void RemoveAt(int index)
    {
        if (index < 0 || index >= Count)
        {
            throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 17));
        }
        vertices.RemoveAt(index);
    }

    /// <summary>
    /// IndexOf.
    /// </summary>
    internal int IndexOf(PathVertex vertex)
    {
        return vertices.IndexOf(vertex);
    }

    /// <summary>
    /// Range
    /// </summary>
    internal System.Collections.ArrayList VerticesFrom(int start)
    {
        // Returns every vertex rotated to begin at start. For example Count 4 with start 2 gives
        // indexes 2, 3, 0, 1. The list holds the same vertex objects, not copies.
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList(Count);
        for (int i = 0; i < Count; i++)
        {
            arrayList.Add(this[WrapIndex(start + i)]);
        }
        return arrayList;
    }

    /// <summary>
    /// Wraps an index into the vertex range.
    /// </summary>
    internal int WrapIndex(int index)
    {
        // Only non-negative indexes wrap, because -1 % 4 is -1, which the indexer rejects. With
        // Count 0 this throws DivideByZeroException.
        return index % Count;
    }

    /// <summary>
    /// To PointF array
    /// </summary>
    internal System.Drawing.PointF[] GetPoints()
    {
        // Copies each coordinate into a new array, so changing the result does not move any
        // vertex.
        System.Drawing.PointF[] array = new System.Drawing.PointF[vertices.Count];
        for (int i = 0; i < array.Length; i++)
        {
            System.Drawing.PointF point = ((PathVertex)vertices[i]).Point;
            array[i] = new System.Drawing.PointF(point.X, point.Y);
        }
        return array;
    }

    /// <summary>
    /// To Point array
    /// </summary>
    internal System.Drawing.Point[] GetRoundedPoints()
    {
        System.Drawing.PointF[] points = GetPoints();
        System.Drawing.Point[] result = new System.Drawing.Point[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            result[i] = UnitConverter.PointFToPoint(points[i]);
        }
        return result;
    }

    /// <summary>
    /// Transformation
    /// </summary>
    internal void ApplyTransform(TransformMatrix matrix)
    {
        // A null or identity matrix leaves the vertices untouched; otherwise each vertex's point
        // is replaced in place.
        if (matrix == null || matrix.IsIdentity)
        {
            return;
        }
        foreach (PathVertex vertex in vertices)
        {
            vertex.Point = matrix.TransformPoint(vertex.Point);
        }
    }

    internal void Scale(float scaleX, float scaleY)
    {
        // Builds a matrix from the two factors with zero offsets and applies it through
        // ApplyTransform, so the vertices change in place.
        this.ApplyTransform(new TransformMatrix(scaleX, 0f, 0f, scaleY, 0f, 0f));
    }

    internal bool ContainsPoint(System.Drawing.PointF point)
    {
        // Runs the crossing test on a fresh copy of the current points.
        return IsPointInPolygon(GetPoints(), point);
    }

    /// <summary>
    /// Marks every vertex as simple.
    /// </summary>
    internal void SetAllSimple()
    {
        foreach (PathVertex vertex in vertices)
        {
            vertex.VertexType = WelriTec.Fields.Shape.Ps.Wrapping.VertexType.Simple;
        }
    }

    /// <summary>
    /// True only when every vertex has the given type; an empty polygon returns true.
    /// </summary>
    internal bool HasVertexType(WelriTec.Fields.Shape.Ps.Wrapping.VertexType vertexType)
    {
        foreach (PathVertex vertex in vertices)
        {
            if (vertex.VertexType != vertexType)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Is that include a point.
    /// </summary>
    internal static bool IsPointInPolygon(System.Drawing.PointF[] polygon, System.Drawing.PointF point)
    {
        System.Drawing.PointF previous;
        System.Drawing.PointF current;
        System.Drawing.PointF left;
        System.Drawing.PointF right;
        bool result = false;
        // A polygon with fewer than three vertices never contains a point.
        if (polygon.Length < 3)
        {
            return false;
        }
        // Starting with the last vertex as previous makes the loop also test the closing edge from
        // last to first.
        previous = new System.Drawing.PointF(polygon[polygon.Length - 1].X, polygon[polygon.Length - 1].Y);
        for (int i = 0; i < polygon.Length; i++)
        {
            current = new System.Drawing.PointF(polygon[i].X, polygon[i].Y);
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
            // The first part holds when point.X falls in the edge's half-open X range, which skips
            // vertical edges. The product test holds when the point's Y is below the edge line at
            // that X, and each such crossing toggles the result. For the square (0,0), (2,0),
            // (2,2), (0,2) and point (1,1), only the edge from (2,2) to (0,2) passes: -2 < 0, so
            // one toggle gives true.
            if ((current.X < point.X) == (point.X <= previous.X) && (point.Y - left.Y) * (right.X - left.X) < (right.Y - left.Y) * (point.X - left.X))
            {
                result = !result;
            }
            previous = current;
        }
        return result;
    }

    /// <summary>
    /// Clone
    /// </summary>
    internal PolygonPath Clone()
    {
        // Copies only the coordinates; other vertex state such as VertexType is not carried over.
        return new PolygonPath(GetPoints());
    }

    /// <summary>
    /// Number of point
    /// </summary>
    internal int Count
    {
        get
        {
            return vertices.Count;
        }
    }

    /// <summary>
    /// Point
    /// </summary>
    internal PathVertex this[int index]
    {
        get
        {
            // Indexes outside 0 to Count-1 throw in both the getter and the setter.
            if (index < 0 || index >= Count)
            {
                throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 13));
            }
            return (PathVertex)vertices[index];
        }
        set
        {
            if (index < 0 || index >= Count)
            {
                throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
            }
            vertices[index] = value;
        }
    }

    /// <summary>
    /// Same as the indexer, with the same bounds check.
    /// </summary>
    internal PathVertex GetVertex(int index)
    {
        return this[index];
    }

    /// <summary>
    /// Same as the indexer, with the same bounds check.
    /// </summary>
    internal PathVertex nnu(int index)
    {
        return this[index];
    }

    /// <summary>
    /// Get direction.
    /// </summary>
    internal bool IsClockwise
    {
        get
        {
            // Computed from a fresh copy of the points on every read.
            return GeometryHelper2.IsClockwise(GetPoints());
        }
    }

    /// <summary>
    /// Left
    /// </summary>
    internal int IndexOfMinX
    {
        get
        {
            System.Drawing.PointF point;
            // Finds the leftmost vertex, and equal X values go to the smaller Y, so (0,5), (0,2)
            // gives index 1. An empty polygon returns 0.
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            int index = 0;
            for (int i = 0; i < Count; i++)
            {
                point = this[i].Point;
                if (point.X < minX || (point.X == minX && point.Y < minY))
                {
                    minX = point.X;
                    minY = point.Y;
                    index = i;
                }
            }
            return index;
        }
    }

    /// <summary>
    /// Right
    /// </summary>
    internal int IndexOfMaxX
    {
        get
        {
            System.Drawing.PointF point;
            // Finds the first vertex with the greatest X, and a later equal X does not replace it.
            // Starting at float.MinValue lets any finite X win. An empty polygon returns 0.
            float maxX = float.MinValue;
            int index = 0;
            for (int i = 0; i < Count; i++)
            {
                point = this[i].Point;
                if (point.X > maxX)
                {
                    maxX = point.X;
                    index = i;
                }
            }
            return index;
        }
    }

    /// <summary>
    /// Top
    /// </summary>
    internal int IndexOfMinY
    {
        get
        {
            System.Drawing.PointF point;
            // Finds the first vertex with the smallest Y, and an empty polygon returns 0.
            float minY = float.MaxValue;
            int index = 0;

            for (int i = 0; i < Count; i++)
            {
                point = this[i].Point;
                if (point.Y < minY)
                {
                    minY = point.Y;
                    index = i;
                }
            }
            return index;
        }
    }

    /// <summary>
    /// Bottom
    /// </summary>
    internal int IndexOfMaxY
    {
        get
        {
            System.Drawing.PointF point;
            // Finds the first vertex with the greatest Y, and an empty polygon returns 0.
            float maxY = float.MinValue;
            int index = 0;

            for (int i = 0; i < Count; i++)
            {
                point = this[i].Point;
                if (point.Y > maxY)
                {
                    maxY = point.Y;
                    index = i;
                }
            }
            return index;
        }
    }
}
