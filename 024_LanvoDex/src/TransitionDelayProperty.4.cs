/// <summary>
/// Holds the transition-delay property as one TimeValue, parsed from tokens or supplied directly,
/// with a default from TimeValue.GetDefault.
/// </summary>
internal class TransitionDelayProperty : PropertyBase<TimeValue>
{
	internal TransitionDelayProperty(CssTokenStream token, System.Collections.Generic.IList<CssTokenStream> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransitionDelay, token, tokens)
	{
	}

	private TransitionDelayProperty()
	{
	}

	internal TransitionDelayProperty(TimeValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransitionDelay, value)
	{
	}

	internal override TimeValue ParseValue(System.Collections.Generic.IList<CssTokenStream> tokens)
	{
		// Only the first token is read; later tokens are ignored, and an empty list makes the
		// indexer throw.
		return new TimeValue(tokens[0]);
	}

	protected override PropertyBase<TimeValue> CreateEmpty()
	{
		return new TransitionDelayProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static TransitionDelayProperty CreateDefault()
	{
		// The default is built from TimeValue.GetDefault rather than from tokens.
		return new TransitionDelayProperty(TimeValue.GetDefault());
	}
}
