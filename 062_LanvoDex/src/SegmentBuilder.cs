/*
 * Collects outline points scaled and converted by Units.TwipsFromPoints. Each point keeps its
 * offset from the previous point, its running position and two flags.
 */
using System.Collections;

internal class SegmentBuilder {
    private readonly ArrayList segments;
    private readonly float scale;
    private int currentX;
    private int currentY;

    public SegmentBuilder() : this(1f)
    {
    }

    public SegmentBuilder(float scale)
    {
        this.segments = new ArrayList();
        this.scale = scale;
    }

    /// <summary>
    /// Out-of-range indexes return null instead of throwing; PathRasterizer relies on this to reach
    /// past either end.
    /// </summary>
    public ShapeBounds this[int index]
    {
        get
        {
            if (index >= 0 && index < this.segments.Count) {
                return (ShapeBounds)this.segments[index];
            }
            return null;
        }
    }

    public int Count
    {
        get { return this.segments.Count; }
    }

    private ShapeBounds Last
    {
        get { return this[this.segments.Count - 1]; }
    }

    public void AddSegment(int x, int y, bool onCurve, bool endsContour, bool absolute)
    {
        int num;
        int num2;
        if (absolute) {
            // Absolute input is turned into a delta from the running position, so both modes store
            // the same kind of segment.
            num = Units.TwipsFromPoints(x * this.scale) - this.currentX;
            num2 = Units.TwipsFromPoints(y * this.scale) - this.currentY;
        } else {
            num = Units.TwipsFromPoints(x * this.scale);
            num2 = Units.TwipsFromPoints(y * this.scale);
        }

        this.currentX += num;
        this.currentY += num2;
        ShapeBounds segment = new ShapeBounds(num, num2, this.currentX, this.currentY, onCurve, endsContour);
        // A contour-ending segment directly after another one is dropped, but the running position
        // has already moved.
        if (this.Last != null && this.Last.IsStroked && segment.IsStroked) {
            return;
        }

        this.segments.Add(segment);
    }
}
