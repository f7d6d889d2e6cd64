/*
 * Parses the OverflowX declaration into a list holding an OverflowXItem followed by an
 * OverflowYItem, so one declaration sets both axes; the default list pairs OverflowXItem.aluw()
 * with OverflowYItem.lhb().
 */
using System.Collections.Generic;

internal class OverflowXProperty : CssPropertyParser
{
	internal OverflowXProperty(ComponentValue token, IList<ComponentValue> values)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowX, token, values)
	{
	}

	private OverflowXProperty()
	{
	}

	protected override ComponentValueList BuildValues(IList<ComponentValue> values, ComponentValueList result)
	{
		// A single value is given whole to both items, so both axes take the same setting.
		if (values.Count == 1)
		{
			result.Add(new OverflowXItem(ium(), values));
			result.Add(new OverflowYItem(ium(), values));
			return result;
		}
		// More than two values are rejected by throwing on the third one.
		if (values.Count != 2)
		{
			throw new InvalidValueException(values[2]);
		}
		PropertyValueReader reader = new PropertyValueReader(ium(), values);
		// When acmj() returns false the two tokens go straight to the X and Y items in order;
		// otherwise each item gets its own call to reader.acmi(), X first.
		if (!reader.acmj())
		{
			result.Add(new OverflowXItem(ium(), new ComponentValue[] { values[0] }));
			result.Add(new OverflowYItem(ium(), new ComponentValue[] { values[1] }));
			return result;
		}
		result.Add(new OverflowXItem(ium(), new ComponentValue[] { reader.acmi() }));
		result.Add(new OverflowYItem(ium(), new ComponentValue[] { reader.acmi() }));
		return result;
	}

	protected override ComponentValueList CreateDefaultValues()
	{
		ComponentValueList list = new ComponentValueList();
		list.Add(OverflowXItem.aluw());
		list.Add(OverflowYItem.lhb());
		return list;
	}

	protected override PropertyBase<BackgroundValue> CreateInstance()
	{
		return new OverflowXProperty();
	}
}
