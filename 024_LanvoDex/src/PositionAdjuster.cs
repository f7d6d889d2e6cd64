/// <summary>
/// Returns a color whose FrameBuilder ajrg value is raised by this element's jdt().aixz(), keeping
/// the input's abhd() value.
/// </summary>
internal class PositionAdjuster : ActionElement 
{
	public override ArgbColor Adjust(ArgbColor color)
	{
		FrameBuilder builder = new FrameBuilder(color);
		builder.ajrg(builder.ajrg() + this.jdt().aixz());
		return new ArgbColor(color.abhd(), builder.ajre());
	}

	protected override ActionElement CreateInstance()
	{
		return new PositionAdjuster();
	}

	public PositionAdjuster()
	{
	}
}
