/// <summary>
/// Stores a scale that starts at 1 and an offset that starts at 0. The setters do no range checks,
/// so any double, including zero or a negative value, is kept as given.
/// </summary>
internal class ZoomSettings : RenderBase
{
	private double scale = 1;

	private double offset;

	[System.Runtime.CompilerServices.SpecialName]
	public double Scale()
	{
		return scale;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Scale(double A_0)
	{
		scale = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double Offset()
	{
		return offset;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Offset(double A_0)
	{
		offset = A_0;
	}
}
