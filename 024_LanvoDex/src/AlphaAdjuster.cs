/// <summary>
/// Color effect that keeps alpha, red and blue, adds the amount scaled to 0–255 and rounded to
/// green, and copies as a fresh instance.
/// </summary>
internal class AlphaAdjuster : ColorEffect
{
	#region Constructors

	public AlphaAdjuster()
	{
	}

	#endregion

	#region Methods

	public override ColorSample Apply(ColorSample color)
	{
		return new ColorSample(color.Alpha, color.Red, color.Green + AngleMath.Round(255d * GetAmount().Value), color.Blue);
	}

	protected override ColorEffect CreateCopy()
	{
		return new AlphaAdjuster();
	}

	#endregion
}
