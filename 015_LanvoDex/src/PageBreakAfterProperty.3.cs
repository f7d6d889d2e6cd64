/*
 * Declares the page-break-after property as an enumeration-valued property, built from tokens or
 * from a PageBreak value. Token parsing is inherited from EnumPropertyBase.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PageBreakAfterProperty : EnumPropertyBase<PageBreak>
{
	internal PageBreakAfterProperty(CssToken token, IList<CssToken> values)
		: base(PropertyType.PageBreakAfter, token, values)
	{
	}

	internal PageBreakAfterProperty(PageBreak value)
		: base(PropertyType.PageBreakAfter, value)
	{
	}

	private PageBreakAfterProperty()
	{
	}

	/// <summary>
	/// Returns a blank instance for the base class to populate.
	/// </summary>
	protected override PropertyBase<StructValueNode<PageBreak>> CreateInstance()
	{
		return new PageBreakAfterProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static PageBreakAfterProperty InitialValue()
	{
		// Creates a new instance holding PageBreak.Auto on each call, so no state is shared.
		return new PageBreakAfterProperty(PageBreak.Auto);
	}
}
