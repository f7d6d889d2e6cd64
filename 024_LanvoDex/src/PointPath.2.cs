/// <summary>
/// Holds a mutable list of points built from two end points, a flat coordinate array or a point
/// array. Points returns the live list, so changes made through it change the path. Copy builds a
/// new list of points, and Transform maps every point through a matrix in place.
/// </summary>
internal class PointPath : TreeNode, IEventSink
{
    private readonly global::System.Collections.ArrayList points = new global::System.Collections.ArrayList();

    public PointPath()
    {
    }

    public PointPath(global::System.Drawing.PointF start, global::System.Drawing.PointF end)
    {
        points.Add(start);
        points.Add(end);
    }

    public PointPath(float[] coordinates)
    {
        // Reads coordinates as x,y pairs, so an odd final value is dropped; a length of 5 gives 2
        // points.
        int num = coordinates.Length / 2;
        for (int i = 0; i < num; i++)
        {
            points.Add(new global::System.Drawing.PointF(coordinates[i * 2], coordinates[i * 2 + 1]));
        }
    }

    public PointPath(global::System.Drawing.PointF[] pointArray)
    {
        global::System.Drawing.PointF[] array = pointArray;
        global::System.Drawing.PointF pointF;
        for (int i = 0; i < array.Length; i++)
        {
            pointF = array[i];
            points.Add(pointF);
        }
    }

    public global::System.Collections.ArrayList Points
    {
        get
        {
            return points;
        }
    }

    public TreeNode Copy()
    {
        global::System.Drawing.PointF pointF;
        PointPath copy = new PointPath();
        for (int i = 0; i < points.Count; i++)
        {
            pointF = (global::System.Drawing.PointF)points[i];
            copy.points.Add(new global::System.Drawing.PointF(pointF.X, pointF.Y));
        }
        return copy;
    }

    public void Transform(TransformMatrix matrix)
    {
        // The points are copied into an array because alhe takes a PointF array. Whatever the
        // array holds after the call is written back in the same order.
        global::System.Drawing.PointF[] array = new global::System.Drawing.PointF[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            array[i] = (global::System.Drawing.PointF)points[i];
        }
        matrix.alhe(array);
        for (int j = 0; j < array.Length; j++)
        {
            points[j] = array[j];
        }
    }

    public override void Accept(ExportState visitor)
    {
        visitor.Visit(this);
    }

    /// <summary>
    /// Cloning goes through Copy, so the clone does not share its list with this path.
    /// </summary>
    public override TreeNode Clone()
    {
        return Copy();
    }
}
