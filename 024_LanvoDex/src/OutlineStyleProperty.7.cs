/*
 * Reuses the BorderStyle enum for the outline-style property through EnumProperty, so outlines
 * accept the same keyword set as borders. CreateDefault yields BorderStyle.None, and CreateNew
 * returns a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class OutlineStyleProperty : EnumProperty<BorderStyle>
{
	internal OutlineStyleProperty(ComponentValue2 item, IList<ComponentValue2> items) : base(PropertyType.OutlineStyle, item, items)
	{
	}
	internal OutlineStyleProperty(BorderStyle value) : base(PropertyType.OutlineStyle, value)
	{
	}
	private OutlineStyleProperty()
	{
	}
	protected override CssProperty<CssValue2<BorderStyle>> CreateNew()
	{
		return new OutlineStyleProperty();
	}
	public static OutlineStyleProperty CreateDefault
	{
		get
		{
			return new OutlineStyleProperty(BorderStyle.None);
		}
	}
}
