/*
 * Maps ime-mode onto the ImeMode enumeration, with Auto as the default. Token parsing comes from
 * the CssStructValue base, and CreateInstance returns an instance from the private empty
 * constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ImeModeProperty : CssStructValue<ImeMode>
{
	internal ImeModeProperty(Token keyword, IList<Token> tokens)
		: base(PropertyType.ImeMode, keyword, tokens)
	{
	}

	internal ImeModeProperty(ImeMode value)
		: base(PropertyType.ImeMode, value)
	{
	}

	private ImeModeProperty()
	{
	}

	protected override CssPropertyValue<StructValue<ImeMode>> CreateInstance()
	{
		return new ImeModeProperty();
	}

	public static ImeModeProperty CreateDefault()
	{
		return new ImeModeProperty(ImeMode.Auto);
	}
}
