/*
 * Wraps a list style type as an enum-backed property, built from parsed tokens, from a given
 * value, or bare for the default.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using LanvoDex.General.Paper.Css.Model;

internal class ListStyleTypeProperty : EnumPropertyBase<ListStyleType>
{
	internal ListStyleTypeProperty(CssToken2 token, IList<CssToken2> tokens) : base(PropertyType.ListStyleType, token, tokens)
	{
	}

	internal ListStyleTypeProperty(ListStyleType value) : base(PropertyType.ListStyleType, value)
	{
	}

	private ListStyleTypeProperty() : base()
	{
	}

	protected override CssPropertyBase<EnumValue<ListStyleType>> CreateDefaultValue()
	{
		// The default uses the private parameterless constructor, which passes no value of its
		// own.
		return new ListStyleTypeProperty();
	}

	[SpecialName]
	public static ListStyleTypeProperty CreateDisc()
	{
		// Each call returns a new instance.
		return new ListStyleTypeProperty(ListStyleType.Disc);
	}
}
