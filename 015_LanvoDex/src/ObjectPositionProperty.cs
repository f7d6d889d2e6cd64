/// <summary>
/// Holds object-position as a BackgroundPosition2, which receives the whole token list and does the
/// position parsing; the default is BackgroundPosition2.Center().
/// </summary>
internal class ObjectPositionProperty : CssPropertyValue<BackgroundPosition2> {
	private ObjectPositionProperty() {
	}

	internal ObjectPositionProperty(Token token, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ObjectPosition, token, values) {
	}

	internal ObjectPositionProperty(BackgroundPosition2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ObjectPosition, value) {
	}

	internal override BackgroundPosition2 ParseValue(System.Collections.Generic.IList<Token> tokens) {
		// Only emptiness is checked here, reporting the reader position; the tokens then pass as
		// they are to BackgroundPosition2.
		if (tokens.Count == 0) {
			throw new UnexpectedTokenException(Reader());
		}
		return new BackgroundPosition2(tokens);
	}

	protected override CssPropertyValue<BackgroundPosition2> CreateInstance() {
		return new ObjectPositionProperty();
	}

	public static ObjectPositionProperty CreateDefault() {
		return new ObjectPositionProperty(BackgroundPosition2.Center());
	}
}
