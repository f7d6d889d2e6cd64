/*
 * Holds the ruby-span CSS property as an attribute value, built either from tokens or from an
 * existing value.
 */
using LanvoDex.General.Paper.Css.Model;

internal class RubySpanProperty : CssPropertyValue<AttributeValue>
{
	// Constructors

	internal RubySpanProperty(Token token, System.Collections.Generic.IList<Token> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.RubySpan, token, tokens) {}

	internal RubySpanProperty(AttributeValue value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.RubySpan, value)
	{ }

	// Private Constructors

	private RubySpanProperty()
	{ }

	// Protected Methods

	internal override AttributeValue ParseValue(System.Collections.Generic.IList<Token> tokens)
	{
		DeclarationValues newParser = new DeclarationValues(Reader(), tokens);

		// Validate runs on the whole declaration, but only its first value becomes the
		// AttributeValue.
		newParser.Validate();
		return new AttributeValue(newParser.FirstValue);
	}

	protected override CssPropertyValue<AttributeValue> CreateInstance()
	{
		return new RubySpanProperty();
	}

	// Public Static Methods

	public static RubySpanProperty CreateDefault()
	{
		// The default comes from AttributeValue.CreateDefault.
		return new RubySpanProperty(AttributeValue.CreateDefault());
	}
}
