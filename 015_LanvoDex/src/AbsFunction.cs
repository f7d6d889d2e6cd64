internal class AbsFunction : IScaler
{
	public double Scale(double value)
	{
		if (value < 0.0)
		{
			return -1.0 * value;
		}
		return value;
	}
}
