/*
 * Describes runs of consecutive indexes that each carry an integer width, and builds vector paths
 * from move, line and curve commands. UniformWidthRange gives every index in its span one shared
 * width, while IndexedArrayRange keeps a separate width for each index; both can check lookups,
 * copy themselves and append their data to a PdfArray. PathBuilder follows a current point and
 * opens a figure only when the first segment arrives after construction or after Close. Each
 * segment starts at the current point and then moves the point to its own end.
 */
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using System.Drawing;
using System;

/// <summary>
/// Example: new UniformWidthRange(5, 9, 500) gives 500 for each index from 5 to 9 and throws for 4
/// or 10.
/// </summary>
internal class UniformWidthRange : IWidthEntry
{
    private int startIndex;
    private int endIndex;
    private int width;

    internal override int StartIndex
    {
        get
        {
            return this.startIndex;
        }
    }

    internal override int EndIndex
    {
        get
        {
            return this.endIndex;
        }
    }

    internal override int this[int index]
    {
        get
        {
            if (index < this.StartIndex || index > this.EndIndex)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return this.width;
        }
    }

    public UniformWidthRange(int startIndex, int endIndex, int width)
    {
        // Equal bounds are allowed and make a range of exactly one index.
        if (startIndex > endIndex)
        {
            throw new ArgumentException("startIndex");
        }
        this.startIndex = startIndex;
        this.endIndex = endIndex;
        this.width = width;
    }

    /// <summary>
    /// Writes three numbers in a row: the first index, the last index and the shared width.
    /// </summary>
    internal override void WriteTo(PdfArray array)
    {
        array.ᜃ(new NumericPrimitive(this.StartIndex));
        array.ᜃ(new NumericPrimitive(this.EndIndex));
        array.ᜃ(new NumericPrimitive(this.width));
    }

    internal override IWidthEntry Clone()
    {
        // A shallow copy is enough here because every field is a value type.
        return this.MemberwiseClone() as IWidthEntry;
    }
}

internal class IndexedArrayRange : IWidthEntry
{
    private int startIndex;
    private int[] widths;

    internal override int StartIndex
    {
        get
        {
            return this.startIndex;
        }
    }

    /// <summary>
    /// Example: start 10 with three widths gives 12. An empty array gives start minus one, so every
    /// lookup then throws.
    /// </summary>
    internal override int EndIndex
    {
        get
        {
            return (this.StartIndex + this.widths.Length) - 1;
        }
    }

    internal override int this[int index]
    {
        get
        {
            if (index < this.StartIndex || index > this.EndIndex)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            // Subtracting the start turns the outside index into an array slot. Index 11 in a
            // range starting at 10 reads widths[1].
            return this.widths[index - this.StartIndex];
        }
    }

    public IndexedArrayRange(int startIndex, int[] widths)
    {
        if (widths == null)
        {
            throw new ArgumentNullException("colors");
        }
        this.startIndex = startIndex;
        // The array is stored as given, so later changes made by the caller show through the
        // lookups.
        this.widths = widths;
    }

    internal override void WriteTo(PdfArray array)
    {
        array.ᜃ(new NumericPrimitive(this.StartIndex));
        // Unlike the uniform form, the widths are written as one nested array after the start
        // index, with no end index.
        PdfArray item = new PdfArray(this.widths);
        array.ᜃ(item);
    }

    internal override IWidthEntry Clone()
    {
        IndexedArrayRange range = this.MemberwiseClone() as IndexedArrayRange;
        // The array is copied so the clone and the original can be changed apart from each other.
        range.widths = (int[]) this.widths.Clone();
        return range;
    }
}

internal partial class PathBuilder : DrawParameters
{
    /// <summary>
    /// Starts at (0, 0) unless a constructor sets it, and is moved only by MoveTo and by the end of
    /// each segment.
    /// </summary>
    private PointF currentPoint;
    /// <summary>
    /// Stays null until a segment needs a figure, and is set back to null by Close.
    /// </summary>
    private PathFigure2 currentFigure;
    private PdfPath2 path;

    public PathBuilder()
    {
        this.path = new PdfPath2();
    }

    public PathBuilder(float x, float y): this()
    {
        this.currentPoint = new PointF(x, y);
    }

    /// <summary>
    /// Takes the given path as its own and, unlike the public constructors, does not create a new
    /// one.
    /// </summary>
    private PathBuilder(PdfPath2 path, float x, float y)
    {
        this.path = path;
        this.currentPoint = new PointF(x, y);
    }

    private void AddSegment(ContentElement element)
    {
        // The figure is created here and added to the path at that moment, so a figure always sits
        // in the path before it gets its first segment.
        if (this.currentFigure == null)
        {
            this.currentFigure = new PathFigure2();
            this.path.Add(this.currentFigure);
        }
        this.currentFigure.Add(element);
    }

    public object Data
    {
        get
        {
            return this.path;
        }
        set
        {
            // A value that is not a PdfPath2 leaves the path null, and later calls that use the
            // path would then throw.
            this.path = value as PdfPath2;
        }
    }

    public void AddPath(TransformMatrix graphicsPath)
    {
        if (graphicsPath == null)
        {
            return;
        }
        // The converted path goes straight into the path, outside the current figure.
        this.path.Add(PathConverter.ᜀ(graphicsPath));
    }

    void DrawParameters.AddPath(TransformMatrix graphicsPath)
    {
        this.AddPath(graphicsPath);
    }

    public void Close()
    {
        Trace("ClosePath");
        if (this.currentFigure != null)
        {
            this.currentFigure.ᜀ(true);
            // The next segment then starts a new figure instead of extending the closed one.
            this.currentFigure = null;
        }
    }

    public DrawParameters Copy()
    {
        // The copy also keeps the current point, so drawing on it continues from the same place.
        return new PathBuilder(this.path.ᜅ(), this.CurrentX, this.CurrentY);
    }

    public void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        Trace("CurveTo");
        sprṲ points = new sprṲ();
        points.ᜃ(new PointF(x1, y1));
        points.ᜂ(new PointF(x2, y2));
        points.ᜀ(new PointF(x3, y3));
        // The current point is passed in as well, so the curve starts where the last segment
        // ended.
        points.ᜁ(this.currentPoint);
        BezierCurve2 item = new BezierCurve2(points);
        this.AddSegment(item);
        this.currentPoint.X = x3;
        this.currentPoint.Y = y3;
    }

    void DrawParameters.CurveTo(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        this.CurveTo(x1, y1, x2, y2, x3, y3);
    }

    public void QuadraticTo(float x2, float y2, float x3, float y3)
    {
        // Uses the current point as the first control point.
        this.CurveTo(this.CurrentX, this.CurrentY, x2, y2, x3, y3);
    }

    void DrawParameters.QuadraticTo(float x2, float y2, float x3, float y3)
    {
        this.QuadraticTo(x2, y2, x3, y3);
    }

    public void SmoothCurveTo(float x1, float y1, float x3, float y3)
    {
        // The end point also serves as the second control point.
        this.CurveTo(x1, y1, x3, y3, x3, y3);
    }

    void DrawParameters.SmoothCurveTo(float x1, float y1, float x3, float y3)
    {
        this.SmoothCurveTo(x1, y1, x3, y3);
    }

    /// <summary>
    /// Draws three edges from the current point. Example: at (0, 0) with x 0, y 0, width 10 and
    /// height 5 it adds lines to (10, 0), (10, 5) and (0, 5). It does not move to (x, y) first or
    /// close the figure.
    /// </summary>
    public void AddRectangle(float x, float y, float width, float height)
    {
        this.LineTo(x + width, y);
        this.LineTo(x + width, y + height);
        this.LineTo(x, y + height);
    }

    void DrawParameters.AddRectangle(float x, float y, float width, float height)
    {
        this.AddRectangle(x, y, width, height);
    }

    public void MoveTo(float x, float y)
    {
        // Only the point changes. No new figure is started, so later segments still join the open
        // figure.
        this.currentPoint.X = x;
        this.currentPoint.Y = y;
    }

    void DrawParameters.MoveTo(float x, float y)
    {
        this.MoveTo(x, y);
    }

    public void LineTo(float x, float y)
    {
        Trace("LineTo(" + x + "," + y + ")");
        // The four values are the start x and y, taken from the current point, and then the end x
        // and y.
        PointPath item = new PointPath(new float[] { this.CurrentX, this.CurrentY, x, y });
        this.AddSegment(item);
        this.currentPoint.X = x;
        this.currentPoint.Y = y;
    }

    public void Append(DrawParameters parameters)
    {
        // Data must hold a PdfPath2. Any other type makes the cast throw, and null makes the Count
        // call throw.
        PdfPath2 other = (PdfPath2) parameters.Data;
        int num = 0;
        while (num < other.Count)
        {
            this.path.Add(other.ᜀ(num));
            num++;
        }
    }

    void DrawParameters.Append(DrawParameters parameters)
    {
        this.Append(parameters);
    }

    public float CurrentY
    {
        get
        {
            return this.currentPoint.Y;
        }
    }

    public float CurrentX
    {
        get
        {
            return this.currentPoint.X;
        }
    }

    public LanvoDex.General.Render.ViewLayer.Entities.FillMode FillMode
    {
        get
        {
            // Maps the two known modes between the enums and throws for any other value.
            switch (this.path.ᜃ())
            {
                case System.Drawing.Drawing2D.FillMode.Alternate:
                    return LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate;

                case System.Drawing.Drawing2D.FillMode.Winding:
                    return LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding;
            }
            throw new ArgumentOutOfRangeException();
        }
        set
        {
            switch (value)
            {
                case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                    this.path.ᜀ(System.Drawing.Drawing2D.FillMode.Alternate);
                    return;

                case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                    this.path.ᜀ(System.Drawing.Drawing2D.FillMode.Winding);
                    return;
            }
            throw new ArgumentOutOfRangeException("value");
        }
    }

    public bool IsClosed()
    {
        return false;
    }

    public bool IsEmpty()
    {
        // Stays true after MoveTo alone, because only segments and AddPath add items to the path.
        return (this.path.Count == 0);
    }

    private static void Trace(string message)
    {
    }
}

internal class PageRenderContext : sprḂ
{
    /// <summary>
    /// Adds no behaviour of its own and passes every argument unchanged to the base constructor.
    /// </summary>
    public PageRenderContext(IPageRenderer renderer, bool flag1, bool flag2, IColorSpace colorSpace): base(renderer, flag1, flag2, colorSpace)
    {
    }
}
