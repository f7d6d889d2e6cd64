/*
 * Represents speak-as as a CssStructValue over Model.SpeakAs, leaving token parsing to that base
 * class. The default is SpeakAs.Normal, and CreateInstance supplies a blank instance.
 */
using System.Collections.Generic;
using Model = LanvoDex.General.Paper.Css.Model;

internal class SpeakAsProperty : CssStructValue<Model.SpeakAs>
{
	internal SpeakAsProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.SpeakAs, token, tokens)
	{
	}

	internal SpeakAsProperty(Model.SpeakAs value)
		: base(Model.PropertyType.SpeakAs, value)
	{
	}

	private SpeakAsProperty()
	{
	}

	protected override CssPropertyValue<StructValue<Model.SpeakAs>> CreateInstance()
	{
		return new SpeakAsProperty();
	}

	public static SpeakAsProperty CreateDefault()
	{
		return new SpeakAsProperty(Model.SpeakAs.Normal);
	}
}
