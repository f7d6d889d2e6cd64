/*
 * Defines the drop-initial-value property, whose tokens go to a CssParser and are wrapped in
 * DropInitialValueData; instances can also wrap existing data, and CreateInitial uses the data
 * type's own initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class DropInitialValueProperty : CssProperty<DropInitialValueData>
{
	internal DropInitialValueProperty(CssTokenReader reader, IList<CssTokenReader> values) : base(PropertyType.DropInitialValue, reader, values)
	{
	}

	internal DropInitialValueProperty(DropInitialValueData data) : base(PropertyType.DropInitialValue, data)
	{
	}

	private DropInitialValueProperty()
	{
	}

	internal override DropInitialValueData ComputeValue(IList<CssTokenReader> values)
	{
		// The parser receives this property's type together with the token list, and its Parse
		// result becomes the data's content.
		CssParser cssParser = new CssParser(this.GetPropertyType(), values);
		return new DropInitialValueData(cssParser.Parse());
	}

	protected override CssProperty<DropInitialValueData> CreateDefault()
	{
		return new DropInitialValueProperty();
	}

	public static DropInitialValueProperty CreateInitial()
	{
		return new DropInitialValueProperty(DropInitialValueData.CreateInitial());
	}
}
