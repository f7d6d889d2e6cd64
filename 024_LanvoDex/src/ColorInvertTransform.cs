/// <summary>
/// Inverts red, green and blue by subtracting each from 255 and keeps alpha unchanged.
/// </summary>
internal class ColorInvertTransform : ChannelTransform
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.A, 255 - color.R, 255 - color.G, 255 - color.B);
	}

	public override ColorOperation Clone()
	{
		return new ColorInvertTransform();
	}
}
