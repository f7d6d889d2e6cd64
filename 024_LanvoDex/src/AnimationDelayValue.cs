/// <summary>
/// Models the animation-delay property as a PropertyBase holding a TimeValue, built either from
/// parsed component values or from a TimeValue given directly.
/// </summary>
internal class AnimationDelayValue : PropertyBase<TimeValue>
{
	internal AnimationDelayValue(ComponentValue value, System.Collections.Generic.IList<ComponentValue> groups)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDelay, value, groups)
	{
	}

	/// <summary>
	/// Bare instance that CreateEmpty returns, with no property type or value passed to the base.
	/// </summary>
	private AnimationDelayValue()
		: base()
	{
	}

	internal AnimationDelayValue(TimeValue value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDelay, value)
	{
	}

	internal override TimeValue CreateFromValues(System.Collections.Generic.IList<ComponentValue> init)
	{
		// Only the first component is read, so an empty list throws here.
		return new TimeValue(init[0]);
	}

	protected override PropertyBase<TimeValue> CreateEmpty()
	{
		return new AnimationDelayValue();
	}

	public static AnimationDelayValue CreateDefault()
	{
		return new AnimationDelayValue(TimeValue.riy());
	}
}
