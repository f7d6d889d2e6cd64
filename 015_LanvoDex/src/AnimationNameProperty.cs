/// <summary>
/// Holds the AnimationName CSS property as an AnimationSet, built from parsed tokens, from a given
/// set, or from AnimationSet.CreateDefault. CreateInstance supplies a blank instance through the
/// private constructor.
/// </summary>
internal class AnimationNameProperty : CssPropertyValue<AnimationSet> {
	internal AnimationNameProperty(Token token, System.Collections.Generic.IList<Token> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationName, token, tokens)
	{
	}
	private AnimationNameProperty()
	{
	}
	internal AnimationNameProperty(AnimationSet value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationName, value)
	{
	}
	internal override AnimationSet ParseValue(System.Collections.Generic.IList<Token> tokens)
	{
		// Only the first token is read, and any further tokens are ignored.
		return new AnimationSet(tokens[0]);
	}
	protected override CssPropertyValue<AnimationSet> CreateInstance()
	{
		return new AnimationNameProperty();
	}
	public static AnimationNameProperty CreateDefault()
	{
		return new AnimationNameProperty(AnimationSet.CreateDefault());
	}
}
