internal partial class MinimumFeature : ConditionBase, IMediaCondition
{
	/// <summary>
	/// The value token is parsed once here, so Matches only compares stored numbers.
	/// </summary>
	public MinimumFeature(CssToken name, CssToken value) : base(name, value)
	{
		this.minimum = new ExpressionParser().Parse(value);
	}

	/// <summary>
	/// A device matches when its width is at least the parsed minimum, equal widths included.
	/// </summary>
	public override bool Matches(MediaDevice device)
	{
		return device.Width.Value >= this.minimum.Value;
	}
}
