/*
 * CSS text-indent property holding a ColumnWidthValue. It is built either from parsed component
 * values or from a ready value. CreateDefault uses ColumnWidthValue.inv().
 */
using System.Collections.Generic;

internal class TextIndentProperty : CssProperty<ColumnWidthValue>
{
	internal TextIndentProperty(ComponentValue2 value, IList<ComponentValue2> values)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.TextIndent, value, values)
	{
	}

	internal TextIndentProperty(ColumnWidthValue value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.TextIndent, value)
	{
	}

	private TextIndentProperty()
	{
	}

	/// <summary>
	/// Supplies the base class with a fresh, empty instance through the private constructor.
	/// </summary>
	protected override CssProperty<ColumnWidthValue> __n5feceb66ffc86f38d952786c()
	{
		return new TextIndentProperty();
	}

	public static TextIndentProperty CreateDefault()
	{
		return new TextIndentProperty(ColumnWidthValue.inv());
	}
}
