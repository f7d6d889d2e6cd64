/// <summary>
/// Replaces red, green and blue with a weighted sum (0.299, 0.587, 0.114) truncated to int, keeping
/// alpha; pure red 255 gives gray 76.
/// </summary>
internal class GrayscaleFilter : RenderStepBase, ColorModifier
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		double num = 0.299 * (double)color.Red() + 0.587 * (double)color.Green() + 0.114 * (double)color.Blue();
		int gray = (int)num;
		return new ArgbColor(color.Alpha(), gray, gray, gray);
	}

	public override ColorModifier __n4e07408562bedb8b60ce05c1()
	{
		return new GrayscaleFilter();
	}
}
