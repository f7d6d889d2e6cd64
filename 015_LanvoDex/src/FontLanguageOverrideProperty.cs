/*
 * Stores font-language-override as text, wrapping the first validated value token in a TextValue
 * without checking its content. The default is the normal text value. The private parameterless
 * constructor serves CreateInstance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontLanguageOverrideProperty : CssPropertyValue<TextValue>
{
	internal FontLanguageOverrideProperty(Token keyword, IList<Token> tokens)
		: base(PropertyType.FontLanguageOverride, keyword, tokens)
	{
	}

	internal FontLanguageOverrideProperty(TextValue value)
		: base(PropertyType.FontLanguageOverride, value)
	{
	}

	private FontLanguageOverrideProperty()
	{
	}

	internal override TextValue ParseValue(IList<Token> tokens)
	{
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		values.Validate();
		// Once Validate has passed, any token kind is accepted here.
		return new TextValue(values.FirstValue);
	}

	protected override CssPropertyValue<TextValue> CreateInstance()
	{
		return new FontLanguageOverrideProperty();
	}

	public static FontLanguageOverrideProperty CreateDefault()
	{
		return new FontLanguageOverrideProperty(TextValue.CreateNormal());
	}
}
