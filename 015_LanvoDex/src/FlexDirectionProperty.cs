/*
 * Holds the flex-direction CSS property as a struct value, built either from tokens passed to the
 * base constructor or directly from an enum value.
 */
using LanvoDex.General.Paper.Css.Model;

internal class FlexDirectionProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.FlexDirection>
{
	// Constructors

	internal FlexDirectionProperty(Token token, System.Collections.Generic.IList<Token> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.FlexDirection, token, tokens){ }

	internal FlexDirectionProperty(LanvoDex.General.Paper.Css.Model.FlexDirection value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.FlexDirection, value)
	{ }

	// Private Constructors

	private FlexDirectionProperty()
	{ }

	// Protected Methods

	protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.FlexDirection>> CreateInstance()
	{
		// The private constructor lets the base class create blank instances of this exact type.
		return new FlexDirectionProperty();
	}

	// Public Static Methods

	public static FlexDirectionProperty CreateDefault()
	{
		// Each call builds a new instance with Row rather than returning a shared one.
		return new FlexDirectionProperty(LanvoDex.General.Paper.Css.Model.FlexDirection.Row);
	}
}
