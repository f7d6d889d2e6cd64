/*
 * Holds the ColumnRuleWidth property as a ColumnRuleWidthValue, built either from parsed tokens or
 * from a ready value, with ColumnRuleWidthValue.oeb() as the default.
 */
using LanvoDex.General.Paper.Css.Model;

internal class ColumnRuleWidthProperty : PropertyBase<ColumnRuleWidthValue>
{
	public static ColumnRuleWidthProperty CreateDefault()
	{
		return new ColumnRuleWidthProperty(ColumnRuleWidthValue.oeb());
	}

	internal ColumnRuleWidthProperty(ComponentValue token, System.Collections.Generic.IList<ComponentValue> values)
		: base(PropertyType.ColumnRuleWidth, token, values)
	{
	}

	internal ColumnRuleWidthProperty(ColumnRuleWidthValue value)
		: base(PropertyType.ColumnRuleWidth, value)
	{
	}

	private ColumnRuleWidthProperty()
	{
	}

	/// <summary>
	/// Gives the base class a new, empty instance made by the private constructor.
	/// </summary>
	protected override PropertyBase<ColumnRuleWidthValue> CreateInstance()
	{
		return new ColumnRuleWidthProperty();
	}
}
