/*
 * Word-spacing CSS property whose value is a SpacingValue built from the single parsed token; the
 * default is SpacingValue.Default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class WordSpacingProperty : TypedStyleProperty<SpacingValue>
{
	internal WordSpacingProperty(TokenReader token, IList<TokenReader> tokens)
		: base(PropertyType.WordSpacing, token, tokens)
	{
	}

	internal WordSpacingProperty(SpacingValue value)
		: base(PropertyType.WordSpacing, value)
	{
	}

	private WordSpacingProperty()
	{
	}

	internal override SpacingValue TypedValue(IList<TokenReader> tokens)
	{
		ValueTokenParser parser = new ValueTokenParser(this.Kind, tokens);
		parser.Parse();
		// The !important flag is recorded, but the token is not validated here and goes to
		// SpacingValue as it is.
		SetImportant(parser.IsImportant);
		return new SpacingValue(parser.Token);
	}

	protected override TypedStyleProperty<SpacingValue> CreateInstance()
	{
		return new WordSpacingProperty();
	}

	public static WordSpacingProperty Initial
	{
		get
		{
			return new WordSpacingProperty(SpacingValue.Default);
		}
	}
}
