/*
 * Holds the ObjectPosition property and overrides Parse so that the whole descriptor list becomes
 * a single ObjectPositionValue.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class ObjectPositionProperty : Property<ObjectPositionValue>
{
	private ObjectPositionProperty()
		: base(PropertyType.ObjectPosition)
	{ }

	internal ObjectPositionProperty(ValueDescriptor value, IList<ValueDescriptor> s)
		: base(PropertyType.ObjectPosition, value, s)
	{ }

	internal ObjectPositionProperty(ObjectPositionValue value)
		: base(PropertyType.ObjectPosition, value)
	{ }

	/// <summary>
	/// Only emptiness is checked here. A non-empty list goes whole into the ObjectPositionValue
	/// constructor, and this method does not look at individual tokens.
	/// </summary>
	internal override ObjectPositionValue Parse(IList<ValueDescriptor> values)
	{
		if (values.Count == 0)
		{
			throw new RuleException(ikz());
		}
		else
		{
			return new ObjectPositionValue(values);
		}
	}

	protected override Property<ObjectPositionValue> CreateEmpty()
	{
		return new ObjectPositionProperty();
	}

	/// <summary>
	/// Returns a new instance holding ObjectPositionValue.kwj() on each call.
	/// </summary>
	public static ObjectPositionProperty DefaultPosition()
	{
		return new ObjectPositionProperty(ObjectPositionValue.kwj());
	}
}
