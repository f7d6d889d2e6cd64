/*
 * Represents speak-header with the SpeakHeader enumeration, defaulting to Once. With no ParseValue
 * override, keyword parsing is left to the CssStructValue base, and CreateInstance uses the
 * private parameterless constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeakHeaderProperty : CssStructValue<SpeakHeader>
{
	internal SpeakHeaderProperty(Token keyword, IList<Token> tokens)
		: base(PropertyType.SpeakHeader, keyword, tokens)
	{
	}

	internal SpeakHeaderProperty(SpeakHeader value)
		: base(PropertyType.SpeakHeader, value)
	{
	}

	private SpeakHeaderProperty()
	{
	}

	protected override CssPropertyValue<StructValue<SpeakHeader>> CreateInstance()
	{
		return new SpeakHeaderProperty();
	}

	public static SpeakHeaderProperty CreateDefault()
	{
		return new SpeakHeaderProperty(SpeakHeader.Once);
	}
}
