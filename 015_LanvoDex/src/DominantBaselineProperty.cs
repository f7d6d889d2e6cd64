/*
 * Declares the dominant-baseline property over the DominantBaseline enumeration, with Auto as the
 * default. No ParseValue is overridden here, so parsing comes from the CssStructValue base.
 * CreateInstance hands back an instance made by the parameterless constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DominantBaselineProperty : CssStructValue<DominantBaseline>
{
	internal DominantBaselineProperty(Token keyword, IList<Token> tokens)
		: base(PropertyType.DominantBaseline, keyword, tokens)
	{
	}

	internal DominantBaselineProperty(DominantBaseline value)
		: base(PropertyType.DominantBaseline, value)
	{
	}

	private DominantBaselineProperty()
	{
	}

	protected override CssPropertyValue<StructValue<DominantBaseline>> CreateInstance()
	{
		return new DominantBaselineProperty();
	}

	public static DominantBaselineProperty CreateDefault()
	{
		return new DominantBaselineProperty(DominantBaseline.Auto);
	}
}
