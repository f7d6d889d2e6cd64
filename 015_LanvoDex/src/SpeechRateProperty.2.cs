/*
 * Defines the speech rate property, whose value comes from the first token as either a numeric
 * length or a SpeechRate enum member.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Math;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Exceptions;

internal class SpeechRateProperty : PropertyBase<CssSpeechRateValue>
{
	internal SpeechRateProperty(CssToken token, IList<CssToken> values) : base(PropertyType.SpeechRate, token, values)
	{
	}

	internal SpeechRateProperty(CssSpeechRateValue value) : base(PropertyType.SpeechRate, value)
	{
	}

	private SpeechRateProperty()
	{
	}

	/// <summary>
	/// A Number first token goes through CssLengthParser, and any other type goes through a
	/// StructReader for SpeechRate. If the chosen reader reports failure, control falls through to
	/// the error without trying the other reader. For example, a numeric token the length parser
	/// rejects throws instead of being tried as a keyword.
	/// </summary>
	internal override CssSpeechRateValue Parse(IList<CssToken> values)
	{
		ValueReader reader = new ValueReader(base.GetOwner(), values);
		TokenType tokenType = reader.FirstValue().Type();
		if (tokenType == TokenType.Number)
		{
			if (new CssLengthParser(true).__n5feceb66ffc86f38d952786c(reader.FirstValue(), out CssLength2 length))
			{
				return new CssSpeechRateValue(reader.FirstValue(), length);
			}
		}
		else
		{
			StructReader<SpeechRate> structReader = new StructReader<SpeechRate>();
			if (structReader.__n5feceb66ffc86f38d952786c(reader.FirstValue(), out SpeechRate speechRate))
			{
				return new CssSpeechRateValue(reader.FirstValue(), speechRate);
			}
		}
		// Reached on any failed conversion, and the error points at the first value token.
		throw new CssUnexpectedTokenException(reader.FirstValue());
	}

	protected override PropertyBase<CssSpeechRateValue> CreateInstance()
	{
		return new SpeechRateProperty();
	}

	/// <summary>
	/// The default comes from CssSpeechRateValue.qtk, not from parsing.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static SpeechRateProperty CreateDefault()
	{
		return new SpeechRateProperty(CssSpeechRateValue.qtk());
	}
}
