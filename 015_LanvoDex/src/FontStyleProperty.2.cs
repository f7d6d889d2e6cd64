/*
 * Models font-style as an EnumPropertyBase over FontStyle, with token parsing inherited.
 * CreateNormal builds the property set to Normal, and CreateDefault returns a bare instance from
 * the private empty constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class FontStyleProperty : EnumPropertyBase<FontStyle>
{
    internal FontStyleProperty(CssToken item, IList<CssToken> items)
		: base(PropertyType.FontStyle, item, items)
	{
	}
	
	internal FontStyleProperty(FontStyle item)
		: base(PropertyType.FontStyle, item)
	{
	}
	
	FontStyleProperty()
	{
	}
	
	protected override PropertyBase<StructValueNode<FontStyle>> CreateDefault()
	{
		return new FontStyleProperty();
	}
	
	public static FontStyleProperty CreateNormal()
	{
		return new FontStyleProperty(FontStyle.Normal);
	}
}
