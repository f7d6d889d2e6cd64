/*
 * Holds the CSS perspective property as a NumberValue. Unlike the enum properties, it parses its
 * own tokens in ParseValue, and CreateDefault takes its initial value from NumberValue.ius().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PerspectiveProperty : CssProperty<NumberValue>
{
	internal PerspectiveProperty(ComponentValue name, IList<ComponentValue> values)
		: base(PropertyType.Perspective, name, values)
	{
	}

	internal PerspectiveProperty(NumberValue value)
		: base(PropertyType.Perspective, value)
	{
	}

	private PerspectiveProperty()
	{
	}

	internal override NumberValue ParseValue(IList<ComponentValue> values)
	{
		// The parser is given this property's name token (isz()) together with the values. The
		// result of abgw() is wrapped as a NumberValue.
		CssValueParser parser = new CssValueParser(isz(), values);
		return new NumberValue(parser.abgw());
	}

	protected override CssProperty<NumberValue> CreateProperty()
	{
		return new PerspectiveProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static PerspectiveProperty CreateDefault()
	{
		return new PerspectiveProperty(NumberValue.ius());
	}
}
