/*
 * Represents speak-punctuation through the SpeakPunctuation enumeration, with None as the default.
 * The CssStructValue base handles parsing because nothing overrides ParseValue here, and
 * CreateInstance returns an instance made by the private parameterless constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeakPunctuationProperty : CssStructValue<SpeakPunctuation>
{
	internal SpeakPunctuationProperty(Token keyword, IList<Token> tokens)
		: base(PropertyType.SpeakPunctuation, keyword, tokens)
	{
	}

	internal SpeakPunctuationProperty(SpeakPunctuation value)
		: base(PropertyType.SpeakPunctuation, value)
	{
	}

	private SpeakPunctuationProperty()
	{
	}

	protected override CssPropertyValue<StructValue<SpeakPunctuation>> CreateInstance()
	{
		return new SpeakPunctuationProperty();
	}

	public static SpeakPunctuationProperty CreateDefault()
	{
		return new SpeakPunctuationProperty(SpeakPunctuation.None);
	}
}
