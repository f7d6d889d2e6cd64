/// <summary>
/// Flips each color's red, green and blue channels, leaving alpha unchanged.
/// </summary>
internal class ColorInverter : ColorFilter
{
	public override Color Invert(Color color)
	{
		// Red 200 becomes 55.
		return new Color(color.GetAlpha(), 255 - color.GetRed(), 255 - color.GetGreen(), 255 - color.GetBlue());
	}

	public override Filter Create()
	{
		return new ColorInverter();
	}
}
