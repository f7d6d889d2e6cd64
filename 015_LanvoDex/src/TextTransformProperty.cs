/*
 * Represents text-transform as a CssStructValue over Model.TextTransform, with parsing done by the
 * base class. The default is TextTransform.None, and CreateInstance hands the base a blank
 * instance made by the parameterless constructor.
 */
using System.Collections.Generic;
using Model = LanvoDex.General.Paper.Css.Model;

internal class TextTransformProperty : CssStructValue<Model.TextTransform>
{
	internal TextTransformProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.TextTransform, token, tokens)
	{
	}

	internal TextTransformProperty(Model.TextTransform value)
		: base(Model.PropertyType.TextTransform, value)
	{
	}

	private TextTransformProperty()
	{
	}

	protected override CssPropertyValue<StructValue<Model.TextTransform>> CreateInstance()
	{
		return new TextTransformProperty();
	}

	public static TextTransformProperty CreateDefault()
	{
		return new TextTransformProperty(Model.TextTransform.None);
	}
}
