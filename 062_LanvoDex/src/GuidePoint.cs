// Written from its callers (062 ShapeScaler.Hit, AnchoredPoint, QuadBezierCommand): a DrawingML path point whose x and y are shape-guide values.
internal class GuidePoint
{
	private NamedAction x;

	private NamedAction y;

	public GuidePoint()
	{
	}

	public NamedAction X()
	{
		return x;
	}

	public NamedAction Y()
	{
		return y;
	}
}
