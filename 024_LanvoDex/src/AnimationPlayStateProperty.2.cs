/// <summary>
/// Binds the AnimationPlayState property type to a CssProperty over the AnimationPlayState enum,
/// built from declaration tokens or from a given enum value. CreateInstance supplies a blank
/// instance and CreateRunning supplies one set to Running.
/// </summary>
internal class AnimationPlayStateProperty : CssProperty<LanvoDex.General.Paper.Css.Model.AnimationPlayState> {
	internal AnimationPlayStateProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationPlayState, nameToken, valueTokens) {
	}

	private AnimationPlayStateProperty() {
	}

	internal AnimationPlayStateProperty(LanvoDex.General.Paper.Css.Model.AnimationPlayState value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationPlayState, value) {
	}

	/// <summary>
	/// Returns a blank instance through the private constructor, typed as the base's
	/// CssPropertyValue wrapper of the enum.
	/// </summary>
	protected override PropertyBase<CssPropertyValue<LanvoDex.General.Paper.Css.Model.AnimationPlayState>> CreateInstance() {
		return new AnimationPlayStateProperty();
	}

	public static AnimationPlayStateProperty CreateRunning() {
		return new AnimationPlayStateProperty(LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running);
	}

}
