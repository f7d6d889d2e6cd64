/// <summary>
/// Resolves a color that refers to the fill color. Unless kind is 239 and index 240, the color
/// passes through; otherwise the fill color is returned, darkened or lightened by the color's
/// parameter.
/// </summary>
internal class ColorBlender
{
	internal static ColorPalette BlendColors(ColorPalette color, ColorPalette fillColor)
	{
		if (color.GetKind() != 239)
		{
			return color;
		}
		if (color.GetIndex() != 240)
		{
			return color;
		}
		ColorPalette result = fillColor;
		switch (color.GetModifier())
		{
		case 1:
		{
			double num2 = color.GetParameter();
			// Parameter 255 gives 0 and leaves luminance unchanged; parameter 0 gives 1 and takes
			// luminance to 0.
			num2 = (255.0 - num2) / 255.0;
			HslColor hsl = new HslColor(result);
			hsl.SetLuminance((float)ColorMath.Round(ColorMath.Clamp(hsl.GetLuminance() - hsl.GetLuminance() * num2, 0.0, 255.0)));
			return hsl.ToColor();
		}
		case 2:
		{
			double num2 = color.GetParameter();
			num2 = (255.0 - num2) / 255.0;
			ColorSpace space = new ColorSpace(result.ToArgb());
			space.SetLuminance(space.GetLuminance() + (1.0 - space.GetLuminance()) * num2);
			return space.ToColor();
		}
		default:
			return result;
		}
	}
}
