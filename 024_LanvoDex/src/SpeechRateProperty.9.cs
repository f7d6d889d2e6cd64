/*
 * Models the speech-rate property, whose value is either a number or a SpeechRate keyword. Parse
 * looks at the first token through a CssTokenReader. A Number token goes to NumberParser, and
 * anything else goes to KeywordParser over the SpeechRate enum. A successful parse is wrapped in a
 * SpeechRateValue together with that token. A failed parse throws CssParseException carrying the
 * token. CreateDefault wraps SpeechRateValue.qvs(), and CreateNew returns a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeechRateProperty : CssProperty<SpeechRateValue>
{
	internal SpeechRateProperty(ComponentValue2 item, IList<ComponentValue2> items) : base(PropertyType.SpeechRate, item, items)
	{
	}
	internal SpeechRateProperty(SpeechRateValue value) : base(PropertyType.SpeechRate, value)
	{
	}
	private SpeechRateProperty()
	{
	}
	internal override SpeechRateValue Parse(IList<ComponentValue2> items)
	{
		CssTokenReader cssValueParser = new CssTokenReader(ilz(), items);
		TokenType type = cssValueParser.aaow().wit();
		// The branch depends only on the token type. A Number token that NumberParser rejects
		// throws and is never retried as a keyword.
		if (type == TokenType.Number)
		{
			CssAngle result;
			if (new NumberParser(true).__n5feceb66ffc86f38d952786c(cssValueParser.aaow(), out result))
			{
				return new SpeechRateValue(cssValueParser.aaow(), result);
			}
			throw new CssParseException(cssValueParser.aaow());
		}
		else
		{
			LanvoDex.General.Paper.Css.Model.SpeechRate speechRate;
			// Every non-number token type lands here. For example, an identifier that is not a
			// SpeechRate name makes the keyword parser fail, and the throw reports that token.
			if (new KeywordParser<LanvoDex.General.Paper.Css.Model.SpeechRate>().__n5feceb66ffc86f38d952786c(cssValueParser.aaow(), out speechRate))
			{
				return new SpeechRateValue(cssValueParser.aaow(), speechRate);
			}
			throw new CssParseException(cssValueParser.aaow());
		}
	}
	protected override CssProperty<SpeechRateValue> CreateNew()
	{
		return new SpeechRateProperty();
	}
	public static SpeechRateProperty CreateDefault
	{
		get
		{
			return new SpeechRateProperty(SpeechRateValue.qvs());
		}
	}
}
