/*
 * Describes the ColumnCount property: parsed tokens become a CssPropertyValue through a
 * PropertyValueReader, and CreateDefault supplies CssPropertyValue.iwg() when a default is needed.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class ColumnCountProperty : PropertyBase<CssPropertyValue>
{
	public static ColumnCountProperty CreateDefault()
	{
		return new ColumnCountProperty(CssPropertyValue.iwg());
	}

	internal ColumnCountProperty(ComponentValue token, IList<ComponentValue> values)
		: base(PropertyType.ColumnCount, token, values)
	{
	}

	internal ColumnCountProperty(CssPropertyValue value)
		: base(PropertyType.ColumnCount, value)
	{
	}

	private ColumnCountProperty()
	{
	}

	internal override CssPropertyValue BuildValue(IList<ComponentValue> values)
	{
		// The reader is built over ium() and the raw values; acmk() is called before acmi(), so
		// the wrapped value is what acmi() returns after that step.
		PropertyValueReader reader = new PropertyValueReader(ium(), values);
		reader.acmk();
		return new CssPropertyValue(reader.acmi());
	}

	protected override PropertyBase<CssPropertyValue> CreateInstance()
	{
		return new ColumnCountProperty();
	}
}
