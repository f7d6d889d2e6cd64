/// <summary>
/// Replaces a colour channel with the modifier's parameter scaled to 0..255.
/// </summary>
internal class OpacityModifier : ColorModifier
{
	public override ColorValue Apply(ColorValue color)
	{
		return new ColorValue(color.GetAlpha(), ColorConvert.ToByte(255d * Parameter().Value()), color.GetGreen(), color.GetBlue());
	}

	protected override ColorModifier CreateInstance()
	{
		return new OpacityModifier();
	}
}
