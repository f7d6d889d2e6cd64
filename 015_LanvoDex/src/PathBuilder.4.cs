/*
 * Collects seven points between Begin and End and builds two Bezier segments through
 * SegmentFactory, using the context given at construction. Begin must come first, because AddPoint
 * and End write into the arrays that it allocates.
 */
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Shapes;

internal class PathBuilder
{
    bool building;
    BezierSegment[] paths;
    IContext context;
    int pointIndex;
    double[] firstY, firstX, secondY, secondX;
    double startX, startY;

    public PathBuilder(IContext context)
    {
        building = false;
        this.context = context;
    }

    public bool IsBuilding
    {
        get { return building; }
    }

    public BezierSegment[] Paths
    {
        get { return paths; }
    }

    /// <summary>
    /// Resets the point counter and allocates fresh arrays, so a new build never writes into the
    /// Paths array returned by an earlier one.
    /// </summary>
    public void Begin()
    {
        building = true;
        pointIndex = 0;
        paths = new BezierSegment[2];
        firstY = new double[3];
        firstX = new double[3];
        secondY = new double[3];
        secondX = new double[3];
    }

    /// <summary>
    /// Builds both segments from whatever was stored. Coordinates that no AddPoint filled stay 0.
    /// </summary>
    public void End()
    {
        paths[0] = SegmentFactory.Create(this.context, firstX[0], firstY[0], firstX[1], firstY[1], firstX[2], firstY[2]);
        paths[1] = SegmentFactory.Create(this.context, secondX[0], secondY[0], secondX[1], secondY[1], secondX[2], secondY[2]);

        building = false;
    }

    /// <summary>
    /// The first point only sets an origin, and the second is stored offset by it. The third and
    /// fourth complete the first segment as given, and points five to seven fill the second
    /// segment. Later points are ignored but still advance the index. Example: AddPoint(10, 20)
    /// then AddPoint(1, 2) stores (11, 22) as the first segment's first point.
    /// </summary>
    public void AddPoint(double x, double y)
    {
        switch (pointIndex)
        {
            case 0:
                startX = x;
                startY = y;
                break;
            case 1:
                firstX[pointIndex - 1] = x + startX;
                firstY[pointIndex - 1] = y + startY;
                break;
            case 2:
            case 3:
                firstX[pointIndex - 1] = x;
                firstY[pointIndex - 1] = y;
                break;
            case 4:
            case 5:
            case 6:
                secondX[pointIndex - 4] = x;
                secondY[pointIndex - 4] = y;
                break;
        }

        pointIndex++;
    }
}
