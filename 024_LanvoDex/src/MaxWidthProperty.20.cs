/*
 * Wraps a MaxWidthValue as the MaxWidth property, built from parsed descriptors, from a ready
 * value, or empty through CreateEmpty. DefaultWidth returns a new instance holding
 * MaxWidthValue.whk().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MaxWidthProperty : Property<MaxWidthValue>
{
	internal MaxWidthProperty(ValueDescriptor value, IList<ValueDescriptor> s)
		: base(PropertyType.MaxWidth, value, s)
	{ }

	internal MaxWidthProperty(MaxWidthValue value)
		: base(PropertyType.MaxWidth, value)
	{ }

	private MaxWidthProperty() : base(PropertyType.MaxWidth)
	{ }

	protected override Property<MaxWidthValue> CreateEmpty()
	{
		return new MaxWidthProperty();
	}

	public static MaxWidthProperty DefaultWidth()
	{
		return new MaxWidthProperty(MaxWidthValue.whk());
	}
}
