/// <summary>
/// A converter whose __n5feceb66ffc86f38d952786c returns the given double unchanged.
/// </summary>
class ValueConverter : Converter
{
	public double __n5feceb66ffc86f38d952786c(double value)
	{
		return value;
	}
}
