/// <summary>
/// Multiplies a color's rotation angle by the settings factor and keeps its alpha; a factor of 0.5
/// halves the angle.
/// </summary>
internal class RotationScaleTransformer : ColorTransformBase
{
	public override ColorValue Transform(ColorValue color)
	{
		Rotation rotation = new Rotation(color);
		rotation.SetAngle(rotation.GetAngle() * GetSettings().GetFactor());
		return new ColorValue(color.GetAlpha(), rotation.ToColor());
	}

	protected override ColorTransformBase CreateInstance()
	{
		return new RotationScaleTransformer();
	}

	public RotationScaleTransformer()
	{
	}
}
