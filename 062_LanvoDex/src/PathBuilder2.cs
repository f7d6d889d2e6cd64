/// <summary>
/// Collects up to seven points between Open and Finish and turns them into two curve segments on
/// the PathContext. The first point sets an origin and the second is stored relative to it. The
/// next two complete the first curve, and points four to six form the second. Finish passes each
/// triple to PathOperations.RelativeCurve and closes the builder.
/// </summary>
internal class PathBuilder2 {
    private bool isOpen;
    private ReadOnlyMatrix[] segments;
    private PathContext path;
    private int pointIndex;
    private double[] firstYs;
    private double[] firstXs;
    private double[] secondYs;
    private double[] secondXs;
    private double originX;
    private double originY;

    public PathBuilder2(PathContext path) {
        isOpen = false;
        this.path = path;
    }

    public bool IsOpen {
        get { return isOpen; }
    }

    public ReadOnlyMatrix[] Segments {
        get { return segments; }
    }

    /// <summary>
    /// Must run before AddPoint or Finish, since it allocates the point arrays and resets the
    /// counter; calling it again discards earlier points.
    /// </summary>
    public void Open() {
        isOpen = true;
        pointIndex = 0;
        segments = new ReadOnlyMatrix[2];
        firstYs = new double[3];
        firstXs = new double[3];
        secondYs = new double[3];
        secondXs = new double[3];
    }

    /// <summary>
    /// Any slot that AddPoint did not fill stays 0.
    /// </summary>
    public void Finish() {
        segments[0] = PathOperations.RelativeCurve(path, firstXs[0], firstYs[0], firstXs[1], firstYs[1], firstXs[2], firstYs[2]);
        segments[1] = PathOperations.RelativeCurve(path, secondXs[0], secondYs[0], secondXs[1], secondYs[1], secondXs[2], secondYs[2]);
        isOpen = false;
    }

    public void AddPoint(double x, double y) {
        switch (pointIndex) {
        case 0:
            originX = x;
            originY = y;
            break;
        case 1:
            // Example: origin (10, 5) and point (2, 3) store (12, 8) as the first control point.
            firstXs[pointIndex - 1] = x + originX;
            firstYs[pointIndex - 1] = y + originY;
            break;
        case 2:
        case 3:
            firstXs[pointIndex - 1] = x;
            firstYs[pointIndex - 1] = y;
            break;
        case 4:
        case 5:
        case 6:
            secondXs[pointIndex - 4] = x;
            secondYs[pointIndex - 4] = y;
            break;
        }
        // Points after the seventh only advance the counter and are otherwise ignored.
        pointIndex++;
    }
}
