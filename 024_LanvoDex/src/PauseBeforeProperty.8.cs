/*
 * Holds the PauseBefore property; the value is parsed as a number with unitless input allowed, and
 * the default is a unitless 0 paired with ComponentValue.xvo().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class PauseBeforeProperty : PropertyBase<CssPropertyValue>
{
	public static PauseBeforeProperty CreateDefault()
	{
		return new PauseBeforeProperty(new CssPropertyValue(ComponentValue.xvo(), new CssNumber(0f, CssUnitType.Number)));
	}

	internal PauseBeforeProperty(ComponentValue token, IList<ComponentValue> values)
		: base(PropertyType.PauseBefore, token, values)
	{
	}

	private PauseBeforeProperty()
	{
	}

	internal PauseBeforeProperty(CssPropertyValue value)
		: base(PropertyType.PauseBefore, value)
	{
	}

	internal override CssPropertyValue BuildValue(IList<ComponentValue> values)
	{
		PropertyValueReader reader = new PropertyValueReader(ium(), values);
		CssNumber number;
		// NumericValueParser(true) accepts a bare number such as "2" as unitless 2 instead of 2
		// px; anything it rejects raises InvalidValueException with reader.acmi().
		if (new NumericValueParser(true).TryParse(reader.acmi(), out number))
		{
			return new CssPropertyValue(reader.acmi(), number);
		}
		throw new InvalidValueException(reader.acmi());
	}

	protected override PropertyBase<CssPropertyValue> CreateInstance()
	{
		return new PauseBeforeProperty();
	}
}
