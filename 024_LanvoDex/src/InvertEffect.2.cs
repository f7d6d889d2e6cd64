/// <summary>
/// Replaces red, green and blue with 255 minus each value, keeping alpha unchanged.
/// </summary>
internal class InvertEffect : TransformBase
{
	public override Point Apply(Point A_0)
	{
		return new Point(A_0.GetAlpha(), 255 - A_0.GetRed(), 255 - A_0.GetGreen(), 255 - A_0.GetBlue());
	}

	public override Effect Clone()
	{
		return new InvertEffect();
	}
}
