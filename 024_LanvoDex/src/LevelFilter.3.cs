/// <summary>
/// Sets the color's level to the parameter value through AdjustableColor and pairs the result with
/// the input's alpha; CreateInstance returns a new filter.
/// </summary>
internal class LevelFilter : Effect
{
	public override Color ApplyAdjustment(Color color)
	{
		AdjustableColor adjusted = new(color);
		adjusted.SetLevel(GetParameter().GetValue());
		return new Color(color.GetAlpha(), adjusted.ToColor());
	}

	protected override Effect CreateInstance()
	{
		return new LevelFilter();
	}
}
