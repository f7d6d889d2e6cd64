/// <summary>
/// Turns a color gray with weighted red, green and blue (0.299, 0.587, 0.114), truncated to
/// integers and keeping alpha; CreateNew returns a fresh filter.
/// </summary>
internal class GrayscaleFilter : FactoryBase
{
	public override ArgbColor ToGrayscale(ArgbColor color)
	{
        double gray = 0.299 * color.Red + 0.587 * color.Green + 0.114 * color.Blue;
        return new ArgbColor(color.Alpha, (int)gray, (int)gray, (int)gray);
	}

	public override ImageFilter CreateNew()
	{
        return new GrayscaleFilter();
	}
}
