/*
 * Models caption-side as an EnumPropertyBase over CaptionSide, so no parsing code is needed here.
 * CreateInitial uses Top, and CreateDefault returns an instance built with the private empty
 * constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class CaptionSideProperty : EnumPropertyBase<CaptionSide>
{
    internal CaptionSideProperty(CssToken item, IList<CssToken> items)
		: base(PropertyType.CaptionSide, item, items)
	{
	}
	
	CaptionSideProperty()
	{
	}
	
	internal CaptionSideProperty(CaptionSide item)
		: base(PropertyType.CaptionSide, item)
	{
	}
	
	protected override PropertyBase<StructValueNode<CaptionSide>> CreateDefault()
	{
		return new CaptionSideProperty();
	}
	
	public static CaptionSideProperty CreateInitial()
	{
		return new CaptionSideProperty(CaptionSide.Top);
	}
}
