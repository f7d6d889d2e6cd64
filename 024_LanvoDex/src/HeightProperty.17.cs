/*
 * Wraps a HeightValue as the Height property, built from parsed descriptors, from a ready value,
 * or empty through CreateEmpty. DefaultHeight returns a fresh instance holding HeightValue.kvw().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class HeightProperty : Property<HeightValue>
{
	internal HeightProperty(ValueDescriptor value, IList<ValueDescriptor> s)
		: base(PropertyType.Height, value, s)
	{ }

	internal HeightProperty(HeightValue value)
		: base(PropertyType.Height, value)
	{ }

	private HeightProperty() : base(PropertyType.Height)
	{ }

	protected override Property<HeightValue> CreateEmpty()
	{
		return new HeightProperty();
	}

	public static HeightProperty DefaultHeight()
	{
		return new HeightProperty(HeightValue.kvw());
	}
}
