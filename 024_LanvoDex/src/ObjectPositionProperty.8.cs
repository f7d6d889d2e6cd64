/*
 * Object-position property that can be built from tokens or from a ready ObjectPositionValue.
 * ParseValue hands the whole token list to a single ObjectPositionValue, and CreateDefault wraps
 * ObjectPositionValue.lgu().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
internal class ObjectPositionProperty : PropertyBase<ObjectPositionValue>
{
	private ObjectPositionProperty()
	{
	}

	internal ObjectPositionProperty(ComponentValue token, IList<ComponentValue> values)
		: base(PropertyType.ObjectPosition, token, values)
	{
	}

	internal ObjectPositionProperty(ObjectPositionValue value)
		: base(PropertyType.ObjectPosition, value)
	{
	}

	internal override ObjectPositionValue ParseValue(IList<ComponentValue> values)
	{
		// Only emptiness is checked here; the tokens themselves are passed on whole, without being
		// examined first.
		if (values.Count == 0)
		{
			throw new InvalidValueException(ium());
		}
		return new ObjectPositionValue(values);
	}

	protected override PropertyBase<ObjectPositionValue> CreateInstance()
	{
		return new ObjectPositionProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static ObjectPositionProperty CreateDefault()
	{
		return new ObjectPositionProperty(ObjectPositionValue.lgu());
	}
}
