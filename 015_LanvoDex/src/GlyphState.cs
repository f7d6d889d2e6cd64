/*
 * Holds one glyph's outline as a ContourShape of path segments, along with spacing, offset, rank,
 * state, a metrics collection and a GlyphSource. Bounds are computed lazily from the segments by
 * FillBounds and then cached. MinX and MinY are in turn cached from those bounds, each under its
 * own lock with a double check so concurrent callers compute the value once. Translate and
 * Transform change segment coordinates in place through the segment setters, and they do not reset
 * the cached bounds or minima.
 */
using LanvoDex.General.Paper.Font.Common;
class GlyphState
{
    protected ContourShape glyphs;
    double spacing;
    double offset;
    private int rank;
    /// <summary>
    /// double.MinValue marks "not yet computed", so a value equal to it set through MinX(double) or
    /// MinY(double) is treated as unset and recomputed.
    /// </summary>
    double minX = double.MinValue;
    double minY = double.MinValue;
    private   object boundsLock = new object();
    private   object minXLock = new object();
    private   object minYLock = new object();
    /// <summary>
    /// Null until Bounds() first runs FillBounds or the setter assigns it.
    /// </summary>
    private GlyphBounds bounds;

    /// <summary>
    /// Starts as the shared GlyphSource.Empty instance rather than null.
    /// </summary>
    private GlyphSource source = GlyphSource.Empty;

    internal GlyphSource Source()
    {
        return this.source;
    }

    internal void Source(GlyphSource value)
    {
        this.source = value;
    }

    private LanvoDex.General.Paper.Font.Common.GliphStateEnum state;
    private ObjectCollection2 metrics;

    public GlyphState()
    {
        this.State(LanvoDex.General.Paper.Font.Common.GliphStateEnum.Success);
        this.metrics = new ObjectCollection2();
        this.glyphs = new ContourShape();
    }

    public LanvoDex.General.Paper.Font.Common.GliphStateEnum State()
    {
        return this.state;
    }

    public void State(LanvoDex.General.Paper.Font.Common.GliphStateEnum value)
    {
        this.state = value;
    }

    public bool IsEmpty()
    {
        // Emptiness is judged by the segment list of Items(), so a subclass that overrides Items
        // changes this result too.
        return this.Items().lit().Count == 0;
    }

    public virtual ContourShape Items()
    {
        return this.glyphs;
    }

    public double MinX()
    {
        // The fast path reads the field without locking, and the lock and second check below make
        // only one thread fill it from Bounds().
        if (this.minX != double.MinValue)
        {
            return this.minX;
        }
        lock (this.minXLock)
        {
            if (this.minX == double.MinValue)
            {
                // Reads the cached bounds, so this also triggers FillBounds if the bounds were
                // never computed.
                this.minX = this.Bounds().gmb;
            }
            return this.minX;
        }
    }

    public void MinX(double value)
    {
        this.minX = value;
    }

    public double MinY()
    {
        if (this.minY != double.MinValue)
        {
            return this.minY;
        }
        lock (this.minYLock)
        {
            if (this.minY == double.MinValue)
            {
                this.minY = this.Bounds().gme;
            }
            return this.minY;
        }
    }

    public void MinY(double value)
    {
        this.minY = value;
    }

    public double Spacing()
    {
        return this.spacing;
    }

    public void Spacing(double value)
    {
        this.spacing = value;
    }

    public double Offset()
    {
        return this.offset;
    }

    public void Offset(double value)
    {
        this.offset = value;
    }

    public int Rank()
    {
        return this.rank;
    }

    public void Rank(int value)
    {
        this.rank = value;
    }

    public GlyphBounds Bounds()
    {
        // Computed once on first use, and later calls return the same object until the setter
        // replaces it.
        if (this.bounds != null)
        {
            return this.bounds;
        }
        lock (this.boundsLock)
        {
            if (this.bounds == null)
            {
                this.bounds = new GlyphBounds();
                this.FillBounds(this.bounds);
            }
            return this.bounds;
        }
    }

    /// <summary>
    /// Replacing the bounds here does not refresh minX or minY values already cached.
    /// </summary>
    public void Bounds(GlyphBounds value)
    {
        this.bounds = value;
    }

    public ObjectCollection2 Metrics()
    {
        return this.metrics;
    }

    /// <summary>
    /// Writes into target the extremes of one coordinate pair per arc, line or cubic segment, and
    /// ignores a null target. Example: points (2,5) and (-1,3) give lowX -1, highX 2, lowY 3 and
    /// highY 5.
    /// </summary>
    public void FillBounds(GlyphBounds target)
    {
        double lowX = 0;
        double lowY = 0;
        double highY = 0;
        double highX = 0;
        if (target != null)
        {
            // A shape with no segments yields all-zero bounds.
            if (this.Items().lit().Count == 0)
            {
                lowX = 0;
                lowY = 0;
                highX = 0;
                highY = 0;
            }
            else
            {
                // Each extreme starts at the opposite limit so the first point replaces it. If no
                // segment gives a point, the lows stay at the largest double and the highs at
                // double.MinValue.
                highX = double.MinValue;
                highY = double.MinValue;
                lowX = 1.7976931348623157E+308;
                lowY = 1.7976931348623157E+308;
                foreach (IPathSegment segment in this.Items().lit())
                {
                    // int.MinValue as a double means "no point". Segments of other types, such as
                    // CloseSegment, keep it and are skipped.
                    double x = -2147483648;
                    double y = -2147483648;
                    if (segment is ArcSegment2)
                    {
                        ArcSegment2 arc = (ArcSegment2)segment;
                        x = arc.jyb();
                        y = arc.jyd();
                    }
                    else if (segment is LinearSegment)
                    {
                        LinearSegment line = (LinearSegment)segment;
                        x = line.adlx();
                        y = line.adlz();
                    }
                    else if (segment is CubicCurveSegment)
                    {
                        CubicCurveSegment curve = (CubicCurveSegment)segment;
                        x = curve.lji();
                        y = curve.ljj();
                    }
                    if (x != -2147483648 && y != -2147483648)
                    {
                        if ((x < lowX))
                        {
                            lowX = x;
                        }
                        if ((x > highX))
                        {
                            highX = x;
                        }
                        if ((y < lowY))
                        {
                            lowY = y;
                        }
                        if ((y > highY))
                        {
                            highY = y;
                        }
                    }
                }
            }
            target.gmb = lowX;
            target.gmd = highX;
            target.gmc = lowY;
            target.gme = highY;
        }
    }

    /// <summary>
    /// Arc, line, cubic and close segments are shifted in place through their setters, using values
    /// read back through their getters. Segments of any other type are left as they are.
    /// </summary>
    public void Translate(double dx, double dy)
    {
        foreach (IPathSegment segment in this.Items().lit())
        {
            if (segment is ArcSegment2)
            {
                ArcSegment2 arc = (ArcSegment2)segment;
                arc.jyc(arc.jyb() + dx);
                arc.jye(arc.jyd() + dy);
            }
            else if (segment is LinearSegment)
            {
                LinearSegment line = (LinearSegment)segment;
                line.adly(line.adlx() + dx);
                line.adma(line.adlz() + dy);
            }
            else if (segment is CubicCurveSegment)
            {
                CubicCurveSegment curve = (CubicCurveSegment)segment;
                curve.ljc(curve.ljb() + dx);
                curve.lje(curve.ljd() + dy);
                curve.ljg(curve.ljf() + dx);
                curve.ljh(curve.ljc() + dy);
                curve.ljj(curve.lji() + dx);
                curve.ljf(curve.ljj() + dy);
            }
            else
            {
                if (segment is CloseSegment)
                {
                    CloseSegment close = (CloseSegment)segment;
                    close.ljo(close.ljn() + dx);
                    close.ljq(close.ljp() + dy);
                }
            }
        }
    }

    /// <summary>
    /// Walks the segments in the same way as Translate, but each point goes through TransformPoint,
    /// with three TransformPoint calls per cubic segment.
    /// </summary>
    public void Transform(AffineTransform matrix)
    {
        foreach (IPathSegment segment in this.Items().lit())
        {
            double x;
            double y;
            if (segment is ArcSegment2)
            {
                ArcSegment2 arc = (ArcSegment2)segment;
                this.TransformPoint(arc.jyb(), arc.jyd(), matrix, out x, out y);
                arc.jyc(x);
                arc.jye(y);
            }
            else if (segment is LinearSegment)
            {
                LinearSegment line = (LinearSegment)segment;
                this.TransformPoint(line.adlx(), line.adlz(), matrix, out x, out y);
                line.adly(x);
                line.adma(y);
            }
            else if (segment is CubicCurveSegment)
            {
                CubicCurveSegment curve = (CubicCurveSegment)segment;
                this.TransformPoint(curve.ljb(), curve.ljd(), matrix, out x, out y);
                curve.ljc(x);
                curve.lje(y);
                this.TransformPoint(curve.ljf(), curve.ljc(), matrix, out x, out y);
                curve.ljg(x);
                curve.ljh(y);
                this.TransformPoint(curve.lji(), curve.ljj(), matrix, out x, out y);
                curve.ljj(x);
                curve.ljf(y);
            }
            else
            {
                if (segment is CloseSegment)
                {
                    CloseSegment close = (CloseSegment)segment;
                    this.TransformPoint(close.ljn(), close.ljp(), matrix, out x, out y);
                    close.ljo(x);
                    close.ljq(y);
                }
            }
        }
    }

    /// <summary>
    /// Applies only the four linear entries of the matrix, with no translation term. With lki 2,
    /// lkk 0, lkl 0 and lkn 3, the point (1,4) maps to (1*2+4*0, 1*0+4*3) = (2,12).
    /// </summary>
    private void TransformPoint(double x, double y, AffineTransform matrix, out double resultX, out double resultY)
    {
        resultX = x * matrix.lki() + y * matrix.lkk();
        resultY = x * matrix.lkl() + y * matrix.lkn();
    }

    /// <summary>
    /// Bundles the raw payload bytes with a FontReader and a CharComparer. Header() and Table()
    /// return those two, and no member changes the fields after construction.
    /// </summary>
    internal class GlyphSource
    {
        byte[] payload;
        FontReader reader;
        CharComparer comparer;

        public static GlyphState.GlyphSource Empty;

        public GlyphSource(FontReader reader, CharComparer comparer, byte[] payload)
        {
            this.payload = payload;
            this.reader = reader;
            this.comparer = comparer;
        }

        public FontReader Header()
        {
            return this.reader;
        }

        public CharComparer Table()
        {
            return this.comparer;
        }

        public byte[] Payload()
        {
            return this.payload;
        }

        static GlyphSource()
        {
            // Empty is created once, with a null reader and a null payload, so Header() and
            // Payload() return null for it.
            GlyphSource.Empty = new GlyphSource(null, FontKey.swn, null);
        }
    }
}
