/// <summary>
/// Offsets alpha by the parameter times 255, rounded, so a parameter of 0.2 adds 51.
/// </summary>
internal class OffsetTransform : ColorEffect
{
	public override ColorValue Advance(ColorValue color)
	{
		return new ColorValue(color.Alpha() + ColorMath.Round((double)byte.MaxValue * Parameter().Value()), color);
	}

	protected override ColorEffect CreateInstance()
	{
		return new OffsetTransform();
	}

	public OffsetTransform()
	{
	}
}
