/// <summary>
/// Shifts a fill color's hue by the stored rotation angle while keeping its alpha; Clone copies
/// that angle into a new instance.
/// </summary>
internal class RotateTransform : Transform
{
	private Angle rotation;

	[System.Runtime.CompilerServices.SpecialName]
	public Angle Rotation()
	{
		return this.rotation;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRotation(Angle value)
	{
		this.rotation = value;
	}

	public override FillColor Apply(FillColor color)
	{
		ColorConverter converter = new ColorConverter(color);
		// Passes the angle as a fraction of a full turn, so 90 degrees gives 0.25.
		converter.ShiftHue(Rotation().Degrees() / 360.0);
		// Alpha comes from the input color, not from the converter.
		return new FillColor(color.Alpha(), converter.ToColor());
	}

	public override ICopyable Clone()
	{
		RotateTransform result = new RotateTransform();
		result.SetRotation(Rotation());
		return result;
	}

	public RotateTransform()
		: base()
	{
	}
}
