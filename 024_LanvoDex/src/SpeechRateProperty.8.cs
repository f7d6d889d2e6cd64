/*
 * Defines the speech-rate property. Parse turns one token into either a SpeechRate keyword or a
 * CssLength, and throws CssParseException when the token fits neither.
 */
using System.Collections;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class SpeechRateProperty : ComponentFactory<SpeechRateValue>
{
	internal SpeechRateProperty(ComponentValue valueExpression, IList<ComponentValue> operatorExpression)
		: base(PropertyType.SpeechRate, valueExpression, operatorExpression) { }

	internal SpeechRateProperty(SpeechRateValue value)
		: base(PropertyType.SpeechRate, value) { }

	private SpeechRateProperty() { }

	internal override SpeechRateValue Parse(IList<ComponentValue> operators)
	{
		TokenStream token = new TokenStream(iru(), operators);
		// The token type alone picks the parser, so a failing parse never falls back to the other
		// branch.
		TokenType funcResult = token.abai().wtq();

		if (funcResult != TokenType.Number)
		{
			SpeechRate value;
			// Non-number tokens must match a SpeechRate enum member; on a miss, control falls
			// through to the throw.
			if (new EnumParser<SpeechRate>().__n5feceb66ffc86f38d952786c(token.abai(), out value))
				return new SpeechRateValue(token.abai(), value);
		}
		else
		{
			CssLength len;

			// Number tokens are parsed as a CssLength by a factory built with true; if parsing
			// fails, execution reaches the same throw.
			if (new CssLengthFactory(true).__n5feceb66ffc86f38d952786c(token.abai(), out len))
				return new SpeechRateValue(token.abai(), len);
		}
		throw new CssParseException(token.abai());
	}

	protected override ComponentFactory<SpeechRateValue> CreateEmpty()
	{
		return new SpeechRateProperty();
	}

	public static SpeechRateProperty Create()
	{
		// The default property wraps the value returned by SpeechRateValue.rge().
		return new SpeechRateProperty(SpeechRateValue.rge());
	}
}
