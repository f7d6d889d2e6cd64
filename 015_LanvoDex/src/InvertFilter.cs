/// <summary>
/// Inverts red, green and blue by subtracting each from 255, keeps alpha, and CreateInstance
/// returns a new InvertFilter.
/// </summary>
internal class InvertFilter : RenderStepBase, ColorModifier
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.Alpha(), 255 - color.Red(), 255 - color.Green(), 255 - color.Blue());
	}

	public override ColorModifier CreateInstance()
	{
		return new InvertFilter();
	}
}
