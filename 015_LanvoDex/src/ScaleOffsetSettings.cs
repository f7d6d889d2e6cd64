/// <summary>
/// Stores a scale factor and an offset for a ScaleBase, with get and set access. A new instance
/// starts at factor 1.0 and offset 0.0, and the setters take any value unchecked.
/// </summary>
internal class ScaleOffsetSettings : ScaleBase
{
	private double scaleFactor = 1.0;

	private double offset;

	[System.Runtime.CompilerServices.SpecialName]
	public double GetScaleFactor()
	{
		return scaleFactor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetScaleFactor(double value)
	{
		scaleFactor = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetOffset()
	{
		return offset;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOffset(double value)
	{
		offset = value;
	}
}
