/*
 * CSS property for speech rate whose value is either a numeric length or a SpeechRate keyword.
 * CreateValue chooses the form from the current token and throws ParseErrorException when neither
 * form fits.
 */
using System.Collections.Generic;
using LanvoDex.General;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeechRateProperty : PropertyBase<ParsedSpeechRate>
{
	internal SpeechRateProperty(CssTokenStream _param1, IList<CssTokenStream> _param2)
		: base(PropertyType.SpeechRate, _param1, _param2)
	{
	}

	internal SpeechRateProperty(ParsedSpeechRate _param1)
		: base(PropertyType.SpeechRate, _param1)
	{
	}

	private SpeechRateProperty()
	{
	}

	/// <summary>
	/// Opens a reader over the base token and the given list, then branches on the current token's
	/// type.
	/// </summary>
	internal sealed override ParsedSpeechRate CreateValue(IList<CssTokenStream> _param1)
	{
		TokenReader reader = new TokenReader(base.iza(), _param1);
		TokenType yjq = reader.addf().yjq();
		// A Number token must parse as a length, so a number that the term parser rejects is an
		// error and does not fall through to keyword matching.
		if (yjq == TokenType.Number)
		{
			CssLength _param2 = default(CssLength);
			if (!new CssTermParser(true).__n5feceb66ffc86f38d952786c(reader.addf(), out _param2))
			{
				throw new ParseErrorException(reader.addf());
			}
			return new ParsedSpeechRate(reader.addf(), _param2);
		}
		// Any token other than a Number must match a SpeechRate member; otherwise the throw below
		// reports the current token.
		SpeechRate _param3 = default(SpeechRate);
		if (new EnumMatcher<SpeechRate>().__n5feceb66ffc86f38d952786c(reader.addf(), out _param3))
		{
			return new ParsedSpeechRate(reader.addf(), _param3);
		}
		throw new ParseErrorException(reader.addf());
	}

	protected sealed override PropertyBase<ParsedSpeechRate> CreateEmpty()
	{
		return new SpeechRateProperty();
	}

	public static SpeechRateProperty CreateDefault()
	{
		return new SpeechRateProperty(ParsedSpeechRate.sdq());
	}
}
