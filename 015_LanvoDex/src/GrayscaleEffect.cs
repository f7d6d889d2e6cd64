/// <summary>
/// Converts each colour to gray with luminance weights 0.299, 0.587 and 0.114 and keeps alpha,
/// truncating; pure red 255 gives 76.
/// </summary>
internal class GrayscaleEffect : FilterBase
{
	public override Color2 Apply(Color2 color)
	{
		double num = 0.299 * color.Red() + 0.587 * color.Green() + 0.114 * color.Blue();
		return new Color2(color.Alpha(), (int)num, (int)num, (int)num);
	}

	public override ColorModifier Clone()
	{
		return new GrayscaleEffect();
	}
}
