/// <summary>
/// Binds the AnimationDelay property type to an AnimationDelayValue, built from declaration tokens
/// or from a ready value; CreateDefault wraps AnimationDelayValue.swp().
/// </summary>
internal class AnimationDelayProperty : PropertyBase<AnimationDelayValue> {
	internal AnimationDelayProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDelay, nameToken, valueTokens) {
	}

	private AnimationDelayProperty() {
	}

	internal AnimationDelayProperty(AnimationDelayValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDelay, value) {
	}

	internal override AnimationDelayValue Parse(System.Collections.Generic.IList<CssToken> tokens) {
		// Only tokens[0] is used, so extra tokens are ignored and an empty list fails on this
		// index.
		return new AnimationDelayValue(tokens[0]);
	}

	protected override PropertyBase<AnimationDelayValue> CreateInstance() {
		return new AnimationDelayProperty();
	}

	public static AnimationDelayProperty CreateDefault() {
		return new AnimationDelayProperty(AnimationDelayValue.swp());
	}

}
