/*
 * Binds the MarqueeDirection enum to its property type through EnumProperty, without its own
 * Parse. CreateDefault starts from Reverse rather than a none value. CreateNew returns a blank
 * instance from the private constructor.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal   class  MarqueeDirectionProperty : EnumProperty<MarqueeDirection>
{
	internal  MarqueeDirectionProperty(ComponentValue2 item, IList<ComponentValue2> items) : base(PropertyType.MarqueeDirection, item, items)
	{
	}
	internal  MarqueeDirectionProperty(MarqueeDirection value) : base(PropertyType.MarqueeDirection, value)
	{
	}
	private  MarqueeDirectionProperty()
	{
	}
	protected override   CssProperty<CssValue2<MarqueeDirection>>  CreateNew()
	{
		return new MarqueeDirectionProperty();
	}
	public static   MarqueeDirectionProperty  CreateDefault
	{
		get
		{
			return new MarqueeDirectionProperty(MarqueeDirection.Reverse);
		}
	}
}
