internal class ScaleOperation : Operation
{
	public override Bounds Scale(Bounds bounds)
	{
		// Only width is scaled and rounded; X, Y and height pass through unchanged.
		return new Bounds(bounds.GetX(), NumberHelper.Round(bounds.GetWidth() * GetScaleSettings().GetFactor()), bounds.GetY(), bounds.GetHeight());
	}

	protected override Operation CreateOperation()
	{
		return new ScaleOperation();
	}
}
