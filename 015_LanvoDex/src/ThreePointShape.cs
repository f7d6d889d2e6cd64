/*
 * Holds three points and, when drawn, maps them through the canvas transform and adds a
 * QuadrilateralShape built from them to a path builder. The constructor fills only as many points
 * as the array provides, substituting a new PointValue for null entries.
 */
using System.Drawing;

internal class ThreePointShape : ActionElement
{
    #region Construction...

    internal ThreePointShape(PointValue[] points)
    {
        // With fewer than three entries the missing points stay null, e.g. a two-element array
        // leaves PointC null.
        if (points.Length > 0)
        {
            this.PointA = points[0] != null ? points[0] : new PointValue();
        }

        if (points.Length > 1)
        {
            this.PointB = points[1] != null ? points[1] : new PointValue();
        }
        if (points.Length > 2)
        {
            this.PointC = points[2] != null ? points[2] : new PointValue();
        }
    }

    #endregion
    #region Properties...

    internal PointValue PointA
    {
        get
        {
            return (this.pointA);
        }

        set
        {
            this.pointA = value;
        }
    }


    internal PointValue PointB
    {
        get
        {
            return (this.pointB);
        }

        set
        {
            this.pointB = value;
        }
    }


    internal PointValue PointC
    {
        get
        {
            return (this.pointC);
        }

        set
        {
            this.pointC = value;
        }
    }


    #endregion
    #region Methods...
    public void Draw(Canvas2 engine, PathBuilder4 geomGfx)
    {
        System.Drawing.PointF p0;
        System.Drawing.PointF p1;
        System.Drawing.PointF p2;

        QuadrilateralShape geom;

        p0 = engine.Transform(this.PointA);

        p1 = engine.Transform(this.PointB);

        p2 = engine.Transform(this.PointC);

        // The shape receives the result of the canvas's parameterless Transform call together with
        // the three already-mapped points.
        geom = new QuadrilateralShape(engine.Transform(),
                                    p0, p1, p2);

        geomGfx.Add((PathElement2) geom);

        engine.Transform(p2);
    }
    #endregion

    #region Fields...
    private PointValue pointA;
    private PointValue pointB;
    private PointValue pointC;
    #endregion
}
