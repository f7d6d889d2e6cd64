/// <summary>
/// Easing function that returns its input unchanged, a linear identity mapping.
/// </summary>
internal class PassThroughConverter : IEasing {
	public double Ease(double value)
	{
		return value;
	}
}
