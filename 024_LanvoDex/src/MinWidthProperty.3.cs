/*
 * Models min-width with a ColumnWidthValue, the same value type bookmark-level uses; no ParseValue
 * override appears here, so token parsing comes from the base, and CreateDefault uses
 * DefaultMinWidth.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MinWidthProperty : CssProperty<ColumnWidthValue>
{
	internal MinWidthProperty(ComponentValue2 nameToken, System.Collections.Generic.IList<ComponentValue2> valueTokens)
		: base(PropertyType.MinWidth, nameToken, valueTokens)
	{
	}

	internal MinWidthProperty(ColumnWidthValue value)
		: base(PropertyType.MinWidth, value)
	{
	}

	private MinWidthProperty()
	{
	}

	protected override CssProperty<ColumnWidthValue> CreateEmpty()
	{
		return new MinWidthProperty();
	}

	public static MinWidthProperty CreateDefault()
	{
		return new MinWidthProperty(ColumnWidthValue.DefaultMinWidth());
	}
}
