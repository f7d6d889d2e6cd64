/*
 * Holds the OutlineOffset property as a CssPropertyValue; tokens go through a PropertyValueReader
 * and what acmi() returns is wrapped directly, while CreateDefault uses CssPropertyValue.iwd().
 * Only CreateDefault builds from a value, since that constructor is private.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class OutlineOffsetProperty : PropertyBase<CssPropertyValue>
{
	internal static OutlineOffsetProperty CreateDefault()
	{
		return new OutlineOffsetProperty(CssPropertyValue.iwd());
	}

	internal OutlineOffsetProperty(ComponentValue token, IList<ComponentValue> values)
		: base(PropertyType.OutlineOffset, token, values)
	{
	}

	private OutlineOffsetProperty(CssPropertyValue value)
		: base(PropertyType.OutlineOffset, value)
	{
	}

	private OutlineOffsetProperty()
	{
	}

	internal override CssPropertyValue BuildValue(IList<ComponentValue> values)
	{
		PropertyValueReader reader = new PropertyValueReader(ium(), values);
		return new CssPropertyValue(reader.acmi());
	}

	protected override PropertyBase<CssPropertyValue> CreateInstance()
	{
		return new OutlineOffsetProperty();
	}
}
