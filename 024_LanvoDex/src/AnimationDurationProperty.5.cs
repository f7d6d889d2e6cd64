/// <summary>
/// Holds the animation-duration property as one TimeValue, built either from parsed tokens through
/// the token constructor or from a ready value, with a default taken from TimeValue.GetDefault.
/// </summary>
internal class AnimationDurationProperty : PropertyBase<TimeValue>
{
	internal AnimationDurationProperty(CssTokenStream token, System.Collections.Generic.IList<CssTokenStream> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDuration, token, tokens)
	{
	}

	private AnimationDurationProperty()
	{
	}

	internal AnimationDurationProperty(TimeValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDuration, value)
	{
	}

	internal override TimeValue ParseValue(System.Collections.Generic.IList<CssTokenStream> tokens)
	{
		// Only the first token is read, so any later tokens in the list are ignored here, and an
		// empty list makes the indexer throw.
		return new TimeValue(tokens[0]);
	}

	protected override PropertyBase<TimeValue> CreateEmpty()
	{
		return new AnimationDurationProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static AnimationDurationProperty CreateDefault()
	{
		// The default is built from TimeValue.GetDefault rather than from parsed tokens.
		return new AnimationDurationProperty(TimeValue.GetDefault());
	}
}
