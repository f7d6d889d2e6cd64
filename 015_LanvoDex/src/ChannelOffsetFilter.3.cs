/// <summary>
/// Apply adds the filter parameter, scaled by 255 and rounded, to the green channel only, so a
/// parameter of 0.2 adds 51. Alpha, red and blue pass through unchanged. CreateCopy builds a new
/// instance and sets nothing on it.
/// </summary>
internal class ChannelOffsetFilter : ColorFilter
{
	#region Override Methord

	protected override ColorFilter CreateCopy()
	{
		ChannelOffsetFilter copy = new ChannelOffsetFilter();
		return copy;
	}

	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(
			  color.GetAlpha(),
			  color.GetRed(),
			  color.GetGreen() + MathHelper.Round(255 * base.GetParameter().GetValue()),
			  color.GetBlue()
			  );
	}
	#endregion
}
