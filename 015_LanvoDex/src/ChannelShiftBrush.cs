/// <summary>
/// Brush whose Fade keeps three color components and offsets the third by 255 times ᜂ().ᜀ().
/// </summary>
internal class ChannelShiftBrush : Brush
{
	public override sprẘ Fade(sprẘ color)
	{
		return new sprẘ(color.ᜁ(), color.ᜃ(), color.ᜆ() + MathHelper.ᜂ(255.0 * ᜂ().ᜀ()), color.ᜄ());
	}

	protected override Brush Clone()
	{
		return new ChannelShiftBrush();
	}

	public ChannelShiftBrush()
	{
	}
}
