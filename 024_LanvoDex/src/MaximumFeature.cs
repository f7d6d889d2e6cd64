internal partial class MaximumFeature : ConditionBase, IMediaCondition
{
	/// <summary>
	/// The value token is parsed once here, so Matches only compares stored numbers.
	/// </summary>
	public MaximumFeature(CssToken name, CssToken value) : base(name, value)
	{
		this.maximum = new ExpressionParser().Parse(value);
	}

	/// <summary>
	/// A device matches when its width is at most the parsed maximum, equal widths included.
	/// </summary>
	public override bool Matches(MediaDevice device)
	{
		return device.Width.Value <= this.maximum.Value;
	}
}
