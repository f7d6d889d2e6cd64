/// <summary>
/// Binds the GridRowAlign property type to an enum-valued CssProperty over GridAlign. Its value
/// constructor is private, so outside code gets a preset instance only from CreateStretch, which
/// holds GridAlign.Stretch; token-built instances come from the internal constructor.
/// </summary>
internal class GridRowAlignProperty : CssProperty<LanvoDex.General.Paper.Css.Model.GridAlign> {
	internal GridRowAlignProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowAlign, nameToken, valueTokens) {
	}

	private GridRowAlignProperty(LanvoDex.General.Paper.Css.Model.GridAlign value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowAlign, value) {
	}

	private GridRowAlignProperty() {
	}

	protected override PropertyBase<CssPropertyValue<LanvoDex.General.Paper.Css.Model.GridAlign>> CreateInstance() {
		return new GridRowAlignProperty();
	}

	internal static GridRowAlignProperty CreateStretch() {
		return new GridRowAlignProperty(LanvoDex.General.Paper.Css.Model.GridAlign.Stretch);
	}

}
