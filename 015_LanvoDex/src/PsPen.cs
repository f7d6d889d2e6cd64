/// <summary>
/// Holds a stroke color and width. A pen made without arguments starts with ArgbColor.ArgbZero and
/// width 0. The two-argument constructor sets the width through SetStrokeWidth, which stores the
/// value as given.
/// </summary>
internal class PsPen
{
	private float strokeWidth;

	private ArgbColor strokeColor = ArgbColor.ArgbZero;

	public PsPen()
	{
	}

	public PsPen(ArgbColor color, float width)
	{
		strokeColor = color;
		SetStrokeWidth(width);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ArgbColor StrokeColor()
	{
		return strokeColor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetStrokeColor(ArgbColor value)
	{
		strokeColor = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float StrokeWidth()
	{
		return strokeWidth;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetStrokeWidth(float value)
	{
		strokeWidth = value;
	}
}
