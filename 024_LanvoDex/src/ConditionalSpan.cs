internal partial class ConditionalSpan : StyleRule
{
	/// <summary>
	/// Applies only when Mode is 3 and Level is 0; every other combination returns false.
	/// </summary>
	public override bool IsApplicable()
	{
		if (Mode == 3)
		{
			return Level == 0;
		}
		return false;
	}

	public ConditionalSpan(StyleContext context, int index, int mode, int level)
		: base(context, index)
	{
		Mode = mode;
		Level = level;
	}

	/// <summary>
	/// Produces exactly one SpanRule built from Mode, Level, tmw and tmv.
	/// </summary>
	protected override RuleItem[] __nef2d127de37b942baad06145()
	{
		return new RuleItem[1]
		{
			new SpanRule(Mode, Level, tmw, tmv)
		};
	}
}
