/// <summary>
/// Value transform that returns its input unchanged.
/// </summary>
internal class IdentityConverter : IValueTransform
{
	public double Transform(double value)
	{
		return value;
	}
}
