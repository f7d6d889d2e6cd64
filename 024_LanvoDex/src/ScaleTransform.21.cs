/// <summary>
/// Multiplies a color's hue by Factor, normalizes the angle with AngleMath.Normalize, and clones as
/// a new instance.
/// </summary>
internal class ScaleTransform : ColorTransform
{
	public override Color Scale(Color color)
	{
		return new Color(AngleMath.Normalize(color.Hue() * this.Factor().Value()), color);
	}

	protected override ColorTransform Clone()
	{
		return new ScaleTransform();
	}
}
