/// <summary>
/// Adds the parameter value to the color's current level through AdjustableColor and pairs the
/// result with the input's alpha; CreateInstance returns a new filter.
/// </summary>
internal class OffsetFilter : Effect
{
	public override Color ApplyAdjustment(Color color)
	{
		AdjustableColor adjusted = new(color);
		adjusted.SetLevel(adjusted.GetLevel() + GetParameter().GetValue());
		return new Color(color.GetAlpha(), adjusted.ToColor());
	}

	protected override Effect CreateInstance()
	{
		return new OffsetFilter();
	}
}
