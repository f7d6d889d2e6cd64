/*
 * Models break-after as an enumeration property over Break, with token parsing inherited from
 * EnumPropertyBase. CreateInitial returns the property set to Auto, and CreateDefault returns a
 * bare instance from the private empty constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class BreakAfterProperty : EnumPropertyBase<Break>
{
    internal BreakAfterProperty(CssToken item, IList<CssToken> items)
		: base(PropertyType.BreakAfter, item, items)
	{
	}
	
	internal BreakAfterProperty(Break item)
		: base(PropertyType.BreakAfter, item)
	{
	}
	
	BreakAfterProperty()
	{
	}
	
	protected override PropertyBase<StructValueNode<Break>> CreateDefault()
	{
		return new BreakAfterProperty();
	}
	
	public static BreakAfterProperty CreateInitial()
	{
		return new BreakAfterProperty(Break.Auto);
	}
}
