// The page tree's elliptic arc node (an arc of the ellipse in a bounding rectangle from a start angle over a sweep angle), written from its callers: ExportState and 024 PdfPageRenderer visit it, BoundsMeasurer measures its bounds; the chart code builds it as new ArcSegment2(bounds, start, sweep).
using System.Drawing;

internal class ArcSegment2 : PositionedNode
{
    private RectangleF bounds;

    private double startAngle;

    private double sweepAngle;

    public ArcSegment2(RectangleF bounds, double startAngle, double sweepAngle)
    {
        this.bounds = bounds;
        this.startAngle = startAngle;
        this.sweepAngle = sweepAngle;
        Location = bounds.Location;
    }

    public double StartAngle()
    {
        return startAngle;
    }

    public double SweepAngle()
    {
        return sweepAngle;
    }

    public override RectangleF GetBounds()
    {
        return bounds;
    }

    public override void Accept(ExportState visitor)
    {
        visitor.Visit(this);
    }
}
