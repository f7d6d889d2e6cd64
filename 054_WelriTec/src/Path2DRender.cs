/*
 * Visitor that builds a System.Drawing GraphicsPath from freeform-shape callbacks. BeginPath
 * creates the path with the shape's fill mode, the figure, polyline and Bezier callbacks append to
 * it, and Path returns it. BeginPath has to come first, because the other callbacks use the field
 * it sets. The file also holds an ArrayList of FieldValueSink items with typed indexers.
 */
using WelriTec.Fields.Caculation;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class Path2DRender : AnimationVisitor
{
    /// <summary>
    /// Replaced by every BeginPath call and null before the first one.
    /// </summary>
    GraphicsPath graphicsPathCore;
    public override void BeginPath(FreeformShape stream)
    {
        graphicsPathCore = new System.Drawing.Drawing2D.GraphicsPath(stream.FillMode());
    }

    public override void StartFigure(FigureArgs path)
    {
        graphicsPathCore.StartFigure();
    }

    public override void CloseFigures(FigureArgs path)
    {
        // CloseFigure is called once for each true result of IsNext.
        while (path.IsNext())
        {
            graphicsPathCore.CloseFigure();
        }
    }
    
    public override void ResetPath(FreeformShape path)
    {
        
    }

    public override void AddPolyline(PointArrayArgs stream)
    {
        // The as cast yields null when the array is not a PointF[], and then nothing is added.
        PointF[] ptamrry = stream.Point().ToArray(typeof(PointF)) as PointF[];
        if (ptamrry != null)
        {
            if (ptamrry.Length > 1)
            {
                // The loop stops at the first point that differs from the first one.
                bool okay = true;
                PointF p1 = ptamrry[0];
                int index =1;
                for (; index < ptamrry.Length; index++)
                {
                    if (p1 != ptamrry[index])
                    {
                        okay = false;
                        break;
                    }
                }
                // When all points coincide, the last one is moved 0.5 along X, so
                // (2,3),(2,3),(2,3) becomes (2,3),(2,3),(2.5,3).
                if (okay)
                {
                    //伪造一个点
                    ptamrry[ptamrry.Length - 1] = new PointF(p1.X + 0.5F,p1.Y);
                }
            }
            // Arrays with a single point are added unchanged.
            graphicsPathCore.AddLines(ptamrry);
        }
    }

    public override void AddBezierCurve(BezierArgs stream)
    {
        // The four points are passed in the order start, first control, second control and end, as
        // GraphicsPath.AddBezier expects.
        graphicsPathCore.AddBezier( stream.Point().StartPoint(), stream.Point().FirstControlPoint(),
                                    stream.Point().SecondControlPoint(), stream.Point().EndPoint() );
    }

    public System.Drawing.Drawing2D.GraphicsPath Path
    {
        get
        {
            return graphicsPathCore;
        }
    }
}

internal class FieldValueSinkCollection : System.Collections.ArrayList
{
    /// <summary>
    /// Linear scan with string ==, which returns the first sink whose name matches, so later
    /// duplicates are never reached; it returns null when no name matches.
    /// </summary>
    internal FieldValueSink this[string pszName]
    {
        get
        {
            foreach (FieldValueSink info in this)
            {
                if (info.GetName() == pszName)
                {
                    return info;
                }
            }
            return null;
        }
    }
    /// <summary>
    /// Hides the ArrayList indexer with a typed read-only one; an element that is not a
    /// FieldValueSink throws InvalidCastException here.
    /// </summary>
    public new FieldValueSink this[int index]
    {
        get
        {
            return (FieldValueSink)base[index];
        }
    }

}
