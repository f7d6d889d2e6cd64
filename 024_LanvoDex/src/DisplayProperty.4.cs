/*
 * Models the display property. Parse passes the whole token list to DisplayValue, so all
 * validation happens there. CreateDefault wraps the value from DisplayValue.qxb(), and CreateNew
 * supplies a blank instance through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;


internal class DisplayProperty : CssProperty<DisplayValue>
{
	internal DisplayProperty(ComponentValue2 item, IList<ComponentValue2> items) : base(PropertyType.Display, item, items)
	{
	}
	internal DisplayProperty(DisplayValue value) : base(PropertyType.Display, value)
	{
	}
	private DisplayProperty()
	{
	}
	internal override DisplayValue Parse(IList<ComponentValue2> items)
	{
		return new DisplayValue(items);
	}
	protected override CssProperty<DisplayValue> CreateNew()
	{
		return new DisplayProperty();
	}
	public static DisplayProperty CreateDefault
	{
		get
		{
			return new DisplayProperty(DisplayValue.qxb());
		}
	}
}
