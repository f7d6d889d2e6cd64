/*
 * Turns the points of a Scaler into a PdfPath2 of figures made of single points and three-point
 * Bezier curves. BuildPath walks the points in order, adding points that report ᜀ() or ᜆ()
 * directly and joining the others into curves. The field current holds the start of the contour in
 * progress; when a contour ends, the walk returns to that start and CloseFigure hands back a fresh
 * figure.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.TrueType;

/// <summary>
/// Builds an outline path of points and Bezier curves from scaled points.
/// </summary>
internal class PathBuilder3
{
    #region Constants

    private const int BaseSize = 1024;

    #endregion

    #region Fields

    private readonly Scaler scaler;

    private sprᴞ current;

    #endregion

    #region Constructors

    public PathBuilder3(int resolution)
    {
        // Scale factor is 1024 / resolution: 2048 gives 0.5, and 0 gives positive infinity.
        scaler = new Scaler(BaseSize / (float)resolution);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Gets the scaler that supplies the points.
    /// </summary>
    public Scaler GetScaler()
    {
        return scaler;
    }

    public PdfPath2 Build()
    {
        return this.BuildPath(true);
    }

    public PdfPath2 BuildPath(bool flipY)
    {
        int sign = flipY ? -1 : 1;
        PdfPath2 path = new PdfPath2();
        PathFigure2 figure = new PathFigure2();
        // The first point starts the first contour and is marked with ᜀ(true), as ReplaceCurrent
        // does for later starts.
        current = scaler.ᜀ(0);
        current.ᜀ(true);
        sprᴞ previous = current;
        figure.Add(new PointPath(new float[]
        {
            current.ᜅ(),
            sign * current.ᜄ()
        }));
        int index = 1;
        // Runs up to and including ᜁ(); there, as after a point reporting ᜂ(), ReplaceCurrent
        // returns the stored start so the segment goes back to it.
        while (index <= scaler.ᜁ())
        {
            sprᴞ point;
            if (index >= scaler.ᜁ() || previous.ᜂ())
            {
                point = this.ReplaceCurrent(scaler.ᜀ(index));
            }
            else
            {
                point = scaler.ᜀ(index);
            }

            if (point.ᜀ() || point.ᜆ())
            {
                figure.Add(new PointPath(new float[]
                {
                    point.ᜅ(),
                    sign * point.ᜄ()
                }));
            }
            else
            {
                sprᴞ next;
                if (index + 1 >= scaler.ᜁ() || point.ᜂ())
                {
                    next = this.ReplaceCurrent(scaler.ᜀ(index + 1));
                }
                else
                {
                    next = scaler.ᜀ(index + 1);
                }

                // A following point that reports ᜀ() ends the curve: previous, point and next form
                // one Bezier, and next is consumed by the extra index++.
                if (next.ᜀ())
                {
                    figure.Add(new BezierCurve2(new PointF((float)previous.ᜅ(), (float)(sign * previous.ᜄ())), new PointF((float)point.ᜅ(), (float)(sign * point.ᜄ())), new PointF((float)next.ᜅ(), (float)(sign * next.ᜄ()))));
                    previous = point;
                    point = next;
                    index++;
                }
                else
                {
                    // Two such points in a row: a point halfway between them, from half of each
                    // coordinate difference through MathUtil.ᜂ, ends this curve and starts the
                    // next. Point (100, 0) and next (200, 40) give halves 50 and 20.
                    int dx = MathUtil.ᜂ((next.ᜅ() - point.ᜅ()) / 2f);
                    int dy = MathUtil.ᜂ((next.ᜄ() - point.ᜄ()) / 2f);
                    sprᴞ middle = new sprᴞ(dx, dy, point.ᜅ() + dx, point.ᜄ() + dy, true, false);
                    figure.Add(new BezierCurve2(new PointF((float)previous.ᜅ(), (float)(sign * previous.ᜄ())), new PointF((float)point.ᜅ(), (float)(sign * point.ᜄ())), new PointF((float)middle.ᜅ(), (float)(sign * middle.ᜄ()))));
                    previous = point;
                    point = middle;
                }
            }

            // Point is refetched so the new contour's start, not the old stored one, becomes
            // previous.
            if (previous.ᜂ())
            {
                figure = CloseFigure(figure, path);
                if (index < scaler.ᜁ())
                {
                    point = scaler.ᜀ(index);
                }
            }
            previous = point;
            index++;
        }
        if (current != null)
        {
            figure.Add(new PointPath(new float[]
            {
                current.ᜅ(),
                sign * current.ᜄ()
            }));
        }
        CloseFigure(figure, path);
        return path;
    }

    private static PathFigure2 CloseFigure(PathFigure2 figure, PdfPath2 path)
    {
        // Callers must continue with the returned figure, since this one is already in the path.
        figure.ᜀ(true);
        path.Add(figure);
        return new PathFigure2();
    }

    private sprᴞ ReplaceCurrent(sprᴞ point)
    {
        // Returns the old contour start and, unless point is null, makes point the new start,
        // marked with ᜀ(true).
        sprᴞ result = current;
        if (point != null)
        {
            current = point;
            current.ᜀ(true);
        }
        return result;
    }

    #endregion
}
