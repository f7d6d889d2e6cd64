/*
 * Turns the points gathered in Segments into a ShapePath of closed figures. Flagged points become
 * line ends, other points become quadratic control points, and two unflagged points in a row get
 * an implied midpoint. The current field holds the start of the contour being drawn. Select swaps
 * in the next contour's start and returns the old one, which lets each contour close on its start.
 */
using System.Drawing;

internal class PathRasterizer {
    private const int GridSize = 1024;
    private readonly SegmentBuilder builder;
    private ShapeBounds current;

    public PathRasterizer(int unitsPerEm)
    {
        // Scales points to a 1024-unit grid; a font with 2048 units per em gives a factor of 0.5.
        this.builder = new SegmentBuilder(GridSize / (float)unitsPerEm);
    }

    public SegmentBuilder Segments
    {
        get { return this.builder; }
    }

    public ShapePath Build()
    {
        return this.Build(true);
    }

    public ShapePath Build(bool flipY)
    {
        int a = flipY ? -1 : 1;
        ShapePath path = new ShapePath();
        PathFigure2 figure = new PathFigure2();
        // Needs at least one point, because on an empty builder the indexer gives null and setting
        // IsSelected on it throws.
        this.current = this.builder[0];
        this.current.IsSelected = true;
        ShapeBounds previous = this.current;
        figure.Add3(new Polyline(new float[2] { this.current.Width, a * this.current.Height }));

        int index = 1;
        // Runs one step past the last point. There the indexer gives null, and Select keeps
        // current and returns it, so the last contour ends on its start.
        while (index <= this.builder.Count) {
            ShapeBounds point;
            if (index >= this.builder.Count || previous.IsStroked) {
                point = this.Select(this.builder[index]);
            } else {
                point = this.builder[index];
            }

            if (point.IsFilled || point.IsSelected) {
                figure.Add3(new Polyline(new float[2] { point.Width, a * point.Height }));
            } else {
                ShapeBounds next;
                if (index + 1 >= this.builder.Count || point.IsStroked) {
                    next = this.Select(this.builder[index + 1]);
                } else {
                    next = this.builder[index + 1];
                }

                if (next.IsFilled) {
                    // An off-curve point followed by a flagged point makes one curve. The extra
                    // index step keeps that flagged point from being emitted again as a line.
                    figure.Add3(new QuadraticBezier(new PointF(previous.Width, a * previous.Height), new PointF(point.Width, a * point.Height), new PointF(next.Width, a * next.Height)));
                    previous = point;
                    point = next;
                    index++;
                } else {
                    // For two unflagged points in a row, the midpoint becomes the end of the
                    // curve: (100,40) then (200,80) give (150,60). The midpoint is built with the
                    // same true flag as on-curve points and starts the next curve.
                    int num4 = MathUtil.RoundToInt((next.Width - point.Width) / 2f);
                    int num5 = MathUtil.RoundToInt((next.Height - point.Height) / 2f);
                    ShapeBounds middle = new ShapeBounds(num4, num5, point.Width + num4, point.Height + num5, true, false);
                    figure.Add3(new QuadraticBezier(new PointF(previous.Width, a * previous.Height), new PointF(point.Width, a * point.Height), new PointF(middle.Width, a * middle.Height)));
                    previous = point;
                    point = middle;
                }
            }

            if (previous.IsStroked) {
                figure = CloseFigure(figure, path);
                if (index < this.builder.Count) {
                    point = this.builder[index];
                }
            }

            previous = point;
            index++;
        }

        if (this.current != null) {
            figure.Add3(new Polyline(new float[2] { this.current.Width, a * this.current.Height }));
        }

        CloseFigure(figure, path);
        return path;
    }

    private static PathFigure2 CloseFigure(PathFigure2 figure, ShapePath path)
    {
        figure.IsClosed = true;
        path.Add3(figure);
        return new PathFigure2();
    }

    private ShapeBounds Select(ShapeBounds point)
    {
        ShapeBounds result = this.current;
        if (point != null) {
            this.current = point;
            this.current.IsSelected = true;
        }

        return result;
    }
}
