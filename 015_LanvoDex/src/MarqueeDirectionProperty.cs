/*
 * Declares the marquee direction property over the MarqueeDirection enum, with parsing left to
 * EnumPropertyBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Exceptions;

internal class MarqueeDirectionProperty : EnumPropertyBase<MarqueeDirection>
{
	internal MarqueeDirectionProperty(CssToken token, IList<CssToken> values) : base(PropertyType.MarqueeDirection, token, values)
	{
	}

	internal MarqueeDirectionProperty(MarqueeDirection value) : base(PropertyType.MarqueeDirection, value)
	{
	}

	private MarqueeDirectionProperty()
	{
	}

	protected override PropertyBase<StructValueNode<MarqueeDirection>> CreateInstance()
	{
		return new MarqueeDirectionProperty();
	}

	/// <summary>
	/// Unlike the other enum properties in this document, whose defaults are None, this one starts
	/// at MarqueeDirection.Reverse.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static MarqueeDirectionProperty CreateDefault()
	{
		return new MarqueeDirectionProperty(MarqueeDirection.Reverse);
	}
}
