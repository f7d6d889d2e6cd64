/// <summary>
/// Gathers up to seven points through AddPoint and turns them into two three-point curve segments
/// with Build, using the stored resource provider. Reset must run first, because it allocates the
/// coordinate arrays and segment slots, zeroes the point count and marks the builder dirty until
/// Build runs. The first point only sets an origin and the second is stored offset by it. The third
/// and fourth are stored as given to finish the first segment, and the fifth to seventh form the
/// second; later points only raise the count. For example, AddPoint(10, 20) then AddPoint(1, 2)
/// stores (11, 22) as the first segment's start.
/// </summary>
internal class BezierPathBuilder {
    private bool isDirty;

    private CurveSegment2[] segments;

    private IResourceProvider resourceProvider;

    private int pointCount;

    private double[] firstYs;

    private double[] firstXs;

    private double[] secondYs;

    private double[] secondXs;

    private double originX;

    private double originY;

    public BezierPathBuilder(IResourceProvider provider) {
        this.isDirty = false;
        this.resourceProvider = provider;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsDirty() {
        return this.isDirty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CurveSegment2[] GetSegments() {
        return this.segments;
    }

    public void Reset() {
        this.isDirty = true;
        this.pointCount = 0;
        this.segments = new CurveSegment2[2];
        this.firstYs = new double[3];
        this.firstXs = new double[3];
        this.secondYs = new double[3];
        this.secondXs = new double[3];
    }

    public void Build() {
        this.segments[0] = CurveFactory.odo(this.resourceProvider, this.firstXs[0], this.firstYs[0], this.firstXs[1], this.firstYs[1], this.firstXs[2], this.firstYs[2]);
        this.segments[1] = CurveFactory.odo(this.resourceProvider, this.secondXs[0], this.secondYs[0], this.secondXs[1], this.secondYs[1], this.secondXs[2], this.secondYs[2]);
        this.isDirty = false;
    }

    public void AddPoint(double x, double y) {
        double px = x;
        double py = y;
        switch (this.pointCount) {
            case 0:
                this.originX = px;
                this.originY = py;
                break;
            case 1:
                this.firstXs[this.pointCount - 1] = px + this.originX;
                this.firstYs[this.pointCount - 1] = py + this.originY;
                break;
            case 2:
            case 3:
                this.firstXs[this.pointCount - 1] = px;
                this.firstYs[this.pointCount - 1] = py;
                break;
            case 4:
            case 5:
            case 6:
                this.secondXs[this.pointCount - 4] = px;
                this.secondYs[this.pointCount - 4] = py;
                break;
        }
        this.pointCount++;
    }
}
