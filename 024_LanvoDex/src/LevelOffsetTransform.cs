internal class LevelOffsetTransform : TransformBase
{
	#region Constructor

	public LevelOffsetTransform()
	{
	}

	#endregion

	#region Methods

	public override LineStyles Apply(LineStyles style)
	{
		// The amount is scaled to the 0–255 range and added to the level. For example, an amount
		// of 0.2 adds 51.
		return new LineStyles(style.GetLevel() + ColorMath.Round(255d * GetAmount().GetValue()), style);
	}

	protected override TransformBase CreateInstance()
	{
		return new LevelOffsetTransform();
	}

	#endregion
}
