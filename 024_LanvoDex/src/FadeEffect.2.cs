/// <summary>
/// Filter that sets each point's alpha from its parameter value times 255.
/// </summary>
internal class FadeEffect : FilterBase
{
	public override Point ScaleAlpha(Point A_0)
	{
		float num2 = GetParameter().GetValue();
		// Input alpha is discarded; parameter 1.0 yields 255.
		return new Point(A_0.GetX(), A_0.GetY(), Scaling.Round(255.0 * (double)num2), A_0.GetSize());
	}

	protected override FilterBase Create()
	{
		return new FadeEffect();
	}
}
