/// <summary>
/// Collects seven points between Begin and End into two three-point sets and turns each set into a
/// BezierCurve through CurveFactory. Begin must come first, since it allocates the arrays. The
/// first point only sets an origin, and points past the seventh are counted but not stored.
/// </summary>
internal class CurveBuilder
{
	private bool building;

	private BezierCurve[] curves;

	private IDocumentModel document;

	private int pointCount;

	private double[] firstYs;

	private double[] firstXs;

	private double[] secondYs;

	private double[] secondXs;

	private double originX;

	private double originY;

	public CurveBuilder(IDocumentModel documentModel)
	{
		building = false;
		document = documentModel;
	}

	public bool IsBuilding
	{
		get
		{
			return building;
		}
	}

	public BezierCurve[] Curves
	{
		get
		{
			return curves;
		}
	}

	public void Begin()
	{
		building = true;
		pointCount = 0;
		curves = new BezierCurve[2];
		firstYs = new double[3];
		firstXs = new double[3];
		secondYs = new double[3];
		secondXs = new double[3];
	}

	public void End()
	{
		curves[0] = CurveFactory.Create(document, firstXs[0], firstYs[0], firstXs[1], firstYs[1], firstXs[2], firstYs[2]);
		curves[1] = CurveFactory.Create(document, secondXs[0], secondYs[0], secondXs[1], secondYs[1], secondXs[2], secondYs[2]);
		building = false;
	}

	public void AddPoint(double x, double y)
	{
		switch (pointCount)
		{
		case 0:
			originX = x;
			originY = y;
			break;
		case 1:
			// The second point is relative to the origin: with origin (10,20), adding (1,2) stores
			// (11,22). Later points are stored as given.
			firstXs[pointCount - 1] = x + originX;
			firstYs[pointCount - 1] = y + originY;
			break;
		case 2:
		case 3:
			firstXs[pointCount - 1] = x;
			firstYs[pointCount - 1] = y;
			break;
		case 4:
		case 5:
		case 6:
			secondXs[pointCount - 4] = x;
			secondYs[pointCount - 4] = y;
			break;
		}
		pointCount++;
	}
}
