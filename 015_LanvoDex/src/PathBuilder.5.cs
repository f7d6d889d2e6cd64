/*
 * Collects up to seven points into two sets of three and turns each set into a CurveSegment
 * through ShapePathBuilder.CurveRelative. The constructor allocates no arrays, so Reset must run
 * before AddPoint or BuildSegments. Reset marks the builder dirty, and BuildSegments clears that
 * mark once both segments are built.
 */
using System.Windows;
using LanvoDex;
using LanvoDex.Fields;
using LanvoDex.AutomaticFields;
using System.Xml.Serialization;
using System.Security.Cryptography;
using LanvoDex.Widget;
using System.Windows.Controls;
using System.Windows.Ink;

internal class PathBuilder
{
    private bool dirty;
    private CurveSegment[] segments;
    private IDocumentParts parts;
    private int pointCount;
    private double[] firstY;
    private double[] firstX;
    private double[] secondY;
    private double[] secondX;

    private double startX;
    private double startY;

    public PathBuilder(IDocumentParts parts)
    {
        dirty = false;
        this.parts = parts;
    }

    public bool IsDirty()
    {
        return dirty;
    }

    public CurveSegment[] Segments()
    {
        return segments;
    }

    /// <summary>
    /// Each Reset replaces both segments and all four coordinate arrays and restarts point counting
    /// at zero.
    /// </summary>
    public void Reset()
    {
        dirty = true;
        pointCount = 0;
        segments = new CurveSegment[2];
        firstY = new double[3];
        firstX = new double[3];
        secondY = new double[3];
        secondX = new double[3];
    }

    public void BuildSegments()
    {
        segments[0] = ShapePathBuilder.CurveRelative(parts, firstX[0], firstY[0], firstX[1], firstY[1], firstX[2], firstY[2]);
        segments[1] = ShapePathBuilder.CurveRelative(parts, secondX[0], secondY[0], secondX[1], secondY[1], secondX[2], secondY[2]);
        dirty = false;
    }

    /// <summary>
    /// The first point is only stored as the start, and only the second point is offset by it.
    /// Points three and four fill the rest of the first set as given, points five to seven fill the
    /// second set, and any later point only increases the count.
    /// </summary>
    public void AddPoint(double x, double y)
    {
        switch (pointCount)
        {
            case 0:
                startX = x;
                startY = y;
                break;
            // For example, a start of (10, 20) and a second point of (1, 2) store (11, 22) as the
            // first entry of the first set.
            case 1:
                firstX[pointCount - 1] = x + startX;
                firstY[pointCount - 1] = y + startY;
                break;
            case 2:
            case 3:
                firstX[pointCount - 1] = x;
                firstY[pointCount - 1] = y;
                break;
            case 4:
            case 5:
            case 6:
                secondX[pointCount - 4] = x;
                secondY[pointCount - 4] = y;
                break;
        }
        pointCount++;
    }
}
