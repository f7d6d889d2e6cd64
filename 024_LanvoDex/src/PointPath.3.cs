/*
 * Keeps a path as an ordered list of PointF values, built from two endpoints, a flat coordinate
 * array or a point array. The path can be copied into new point entries or transformed in place by
 * a matrix, and visitors receive it through their point-path callback.
 */
using System.Collections;
using System.Drawing;

internal class PointPath : PathElement, IPathData, ICopyable
{
    private readonly ArrayList points = new ArrayList();

    public PointPath()
    {
    }

    public PointPath(PointF start, PointF end)
    {
        points.Add(start);
        points.Add(end);
    }

    public PointPath(float[] coordinates)
    {
        // Values are read as x,y pairs and an odd trailing value is dropped: 5 values give 2
        // points.
        int num = coordinates.Length / 2;
        for (int i = 0; i < num; i++)
        {
            points.Add(new PointF(coordinates[i * 2], coordinates[i * 2 + 1]));
        }
    }

    public PointPath(PointF[] values)
    {
        PointF[] array = values;
        foreach (PointF value in array)
        {
            points.Add(value);
        }
    }

    public ArrayList Points
    {
        get
        {
            return points;
        }
    }

    public PathElement __n5feceb66ffc86f38d952786c()
    {
        PointPath pointPath = new PointPath();
        for (int i = 0; i < points.Count; i++)
        {
            PointF pointF = (PointF)points[i];
            pointPath.points.Add(new PointF(pointF.X, pointF.Y));
        }
        return pointPath;
    }

    public void __n5feceb66ffc86f38d952786c(TransformMatrix matrix)
    {
        // The matrix works on a plain array, so the points are copied out, transformed, and
        // written back over the same indices in the same order.
        PointF[] array = new PointF[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            array[i] = (PointF)points[i];
        }
        matrix.ykp(array);
        for (int i = 0; i < array.Length; i++)
        {
            points[i] = array[i];
        }
    }

    public override void __nd6d824abba4afde81129c71d(IElementVisitor visitor)
    {
        visitor.__n9400f1b21cb527d7fa3d3eab(this);
    }

    public override PathElement Clone()
    {
        return __n5feceb66ffc86f38d952786c();
    }
}
