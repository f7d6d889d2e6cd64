/// <summary>
/// Returns a color with its green channel shifted by the parameter value times 255 and its other
/// channels unchanged. CreateInstance supplies fresh instances of this modifier.
/// </summary>
internal class AlphaModifier : CloneBase
{
	public override Color2 Apply(Color2 color)
	{
		return new Color2(color.GetAlpha(), color.GetRed(), color.GetGreen() + AngleConverter.RoundToInt(255.0 * GetParameter().GetValue()), color.GetBlue());
	}

	protected override CloneBase CreateInstance()
	{
		return new AlphaModifier();
	}

	public AlphaModifier()
	{
	}
}
