/*
 * Holds the rotation-point CSS property as a box-edge value, built either from tokens or from an
 * existing value.
 */
using LanvoDex.General.Paper.Css.Model;

internal class RotationPointProperty : CssPropertyValue<BoxEdgeValue>
{
	// Constructors

	internal RotationPointProperty(Token token, System.Collections.Generic.IList<Token> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.RotationPoint, token, tokens) { }

	private RotationPointProperty()
	{}

	internal RotationPointProperty(BoxEdgeValue value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.RotationPoint, value)
	{ }

	// Protected Methods

	internal override BoxEdgeValue ParseValue(System.Collections.Generic.IList<Token> tokens)
	{
		// The whole token list is handed to BoxEdgeValue, which does all the parsing.
		return new BoxEdgeValue(tokens);
	}

	protected override CssPropertyValue<BoxEdgeValue> CreateInstance()
	{
		return new RotationPointProperty();
	}

	// Public Static Methods

	public static RotationPointProperty CreateDefault()
	{
		// The default wraps BoxEdgeValue.CreateEmpty.
		return new RotationPointProperty(BoxEdgeValue.CreateEmpty);
	}

}
