/// <summary>
/// Holds object-position as an ObjectPositionValue, parsed from CSS terms or given directly, with
/// CreateDefault wrapping ObjectPositionValue.kxn.
/// </summary>
internal class ObjectPositionProperty : ValuePropertyBase<ObjectPositionValue> {
	private ObjectPositionProperty() {
	}

	internal ObjectPositionProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ObjectPosition, term, values) {
	}

	internal ObjectPositionProperty(ObjectPositionValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ObjectPosition, value) {
	}

	/// <summary>
	/// Rejects an empty token list before construction, so here an ObjectPositionValue is built
	/// from at least one term, and the full list is handed over unchanged.
	/// </summary>
	internal override ObjectPositionValue ParseValue(System.Collections.Generic.IList<CssTerm> tokens) {
		if (tokens.Count == 0) {
			throw new CssParseException(imf());
		}
		return new ObjectPositionValue(tokens);
	}

	protected override ValuePropertyBase<ObjectPositionValue> CreateInstance() {
		return new ObjectPositionProperty();
	}

	public static ObjectPositionProperty CreateDefault() {
		return new ObjectPositionProperty(ObjectPositionValue.kxn());
	}
}
