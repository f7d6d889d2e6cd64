/// <summary>
/// Collects up to seven points between BeginPath and EndPath and turns them into two curves through
/// PathBuilder.AddCurveRelative on the stored document context. The first point is an origin, the
/// next three fill the first curve's coordinates, and points four to six fill the second curve's.
/// BeginPath must run first, because it allocates the arrays that AddPoint and EndPath use.
/// </summary>
internal class CurveBuilder
{
    private bool building;
    private BezierCurve[] curves;
    private IDocumentContext context;
    private int pointCount;
    private double[] firstY;
    private double[] firstX;
    private double[] secondY;
    private double[] secondX;
    private double originX;
    private double originY;

    public CurveBuilder(IDocumentContext A_0)
    {
        this.building = false;
        this.context = A_0;
    }

    public void BeginPath()
    {
        this.building = true;
        this.pointCount = 0;
        this.curves = new BezierCurve[2];
        this.firstY = new double[3];
        this.firstX = new double[3];
        this.secondY = new double[3];
        this.secondX = new double[3];
    }

    public void AddPoint(double A_0, double A_1)
    {
        switch (this.pointCount)
        {
            case 0:
                this.originX = A_0;
                this.originY = A_1;
                break;

            case 1:
                // Only this coordinate is shifted by the origin. For example, origin (10, 20) and
                // point (1, 2) store (11, 22), while points 2 and 3 are stored as given.
                this.firstX[this.pointCount - 1] = A_0 + this.originX;
                this.firstY[this.pointCount - 1] = A_1 + this.originY;
                break;

            case 2:
            case 3:
                this.firstX[this.pointCount - 1] = A_0;
                this.firstY[this.pointCount - 1] = A_1;
                break;

            case 4:
            case 5:
            case 6:
                this.secondX[this.pointCount - 4] = A_0;
                this.secondY[this.pointCount - 4] = A_1;
                break;
        }
        // Points after the seventh are counted but not stored.
        this.pointCount++;
    }

    public void EndPath()
    {
        // Any coordinate never supplied stays 0 from the freshly allocated arrays.
        this.curves[0] = PathBuilder.AddCurveRelative(this.context, this.firstX[0], this.firstY[0], this.firstX[1], this.firstY[1], this.firstX[2], this.firstY[2]);
        this.curves[1] = PathBuilder.AddCurveRelative(this.context, this.secondX[0], this.secondY[0], this.secondX[1], this.secondY[1], this.secondX[2], this.secondY[2]);
        this.building = false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsBuilding()
    {
        return this.building;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BezierCurve[] Curves()
    {
        return this.curves;
    }
}
