/*
 * The tab-size CSS property, built through the base class either from tokens or from a ready
 * CssRangeValue. The private constructor backs DoGetLonghandParser, and Default builds a new
 * property on each access, holding a unitless 8 with an empty reader.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class TabSizeProperty:
CssPropertyBase<CssRangeValue> {

	#region Constructors

	internal TabSizeProperty(CssTerm reader,
									IList<CssTerm> lstTokenReader):
	base(PropertyType.TabSize, reader, lstTokenReader)
	{
	}

	internal TabSizeProperty(CssRangeValue manuals):
	base(PropertyType.TabSize, manuals)
	{
	}

	private TabSizeProperty()
	{
	}

	protected override CssPropertyBase<CssRangeValue> DoGetLonghandParser()
	{
		return new TabSizeProperty();
	}

	#endregion

	public static TabSizeProperty Default
	{
		get
		{
			return new TabSizeProperty(new CssRangeValue(CssTerm.EmptyReader,
													new CssLength(8f, CssUnitType.Number)));
		}
	}
}
