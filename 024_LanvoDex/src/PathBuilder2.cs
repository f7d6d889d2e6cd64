/// <summary>
/// Collects seven points between BeginPath and EndPath and turns them into two curve segments
/// through PathBuilder3.AddRelativeCurve. BeginPath must come first because it allocates the arrays
/// and resets the point counter. Point 0 is the start point. Points 1–3 fill the first triple, and
/// points 4–6 fill the second.
/// </summary>
internal class PathBuilder2
{
	// Fields
	private bool isOpen;
	private CurveSegment[] segments;
	private IContentHost host;
	private int pointIndex;
	private double[] firstY;
	private double[] firstX;
	private double[] secondY;
	private double[] secondX;
	private double startX;
	private double startY;

	// Methods
	public PathBuilder2(IContentHost host)
	{
		this.isOpen = false;
		this.host = host;
	}

	public bool IsOpen
	{
		get { return this.isOpen; }
	}

	public CurveSegment[] Segments
	{
		get { return this.segments; }
	}

	public void BeginPath()
	{
		this.isOpen = true;
		this.pointIndex = 0;
		this.segments = new CurveSegment[2];
		this.firstY = new double[3];
		this.firstX = new double[3];
		this.secondY = new double[3];
		this.secondX = new double[3];
	}

	public void EndPath()
	{
		this.segments[0] = PathBuilder3.AddRelativeCurve(this.host, this.firstX[0], this.firstY[0], this.firstX[1], this.firstY[1], this.firstX[2], this.firstY[2]);
		this.segments[1] = PathBuilder3.AddRelativeCurve(this.host, this.secondX[0], this.secondY[0], this.secondX[1], this.secondY[1], this.secondX[2], this.secondY[2]);
		this.isOpen = false;
	}

	public void AddPoint(double x,
									 double y)
	{
		switch (this.pointIndex)
		{
			case 0:
				this.startX = x;
				this.startY = y;
				break;

			case 1:
				// Only the first point of the first triple is offset by the start point. For
				// example, start (10,20) plus (5,5) gives (15,25). Points 2 and 3 are stored as
				// given.
				this.firstX[this.pointIndex - 1] = x + this.startX;
				this.firstY[this.pointIndex - 1] = y + this.startY;
				break;

			case 2:
			case 3:
				this.firstX[this.pointIndex - 1] = x;
				this.firstY[this.pointIndex - 1] = y;
				break;

			case 4:
			case 5:
			case 6:
				this.secondX[this.pointIndex - 4] = x;
				this.secondY[this.pointIndex - 4] = y;
				break;
		}
		// The counter advances even past 6, but later points match no case and are dropped.
		this.pointIndex++;
	}
}
