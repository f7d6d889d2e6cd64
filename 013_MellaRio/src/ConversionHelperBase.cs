/// <summary>
/// Empty internal class with only a parameterless constructor; it holds no state and adds no
/// behaviour.
/// </summary>
internal class ConversionHelperBase
{
	public ConversionHelperBase()
	{
	}
}
