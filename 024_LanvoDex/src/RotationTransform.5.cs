/// <summary>
/// Shifts a color's hue by the held rotation while keeping its alpha. The degrees are divided by
/// 360 and added to the hue, so 90 degrees adds 0.25. A new transform starts with a default
/// Rotation, and Clone sets the copy to the current rotation.
/// </summary>
internal class RotationTransform : FactoryBase, ICloneableValue
{
	private Rotation rotation;

	public Rotation GetRotation()
	{
		return rotation;
	}

	public void SetRotation(Rotation value)
	{
		rotation = value;
	}

	public override Color2 RotatePoint(Color2 color)
	{
		ColorHue colorHue = new ColorHue(color);
		colorHue.SetHue(colorHue.GetHue() + GetRotation().GetDegrees() / 360.0);
		return new Color2(color.GetAlpha(), colorHue.ToColor());
	}

	public override ICloneableValue Clone()
	{
		RotationTransform rotationTransform = new RotationTransform();
		rotationTransform.SetRotation(GetRotation());
		return rotationTransform;
	}

	public RotationTransform()
	{
		rotation = new Rotation();
	}
}
