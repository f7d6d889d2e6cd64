/*
 * Models the column-count property as a ParserList of CssValue2 items. CreateEmpty gives a blank
 * instance, and Default gives an auto value.
 */
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class ColumnCountProperty : ParserList<CssValue2>
{
	#region ctors and init
	internal ColumnCountProperty(ComponentValue value, System.Collections.Generic.IList<ComponentValue> terms)
		: base(PropertyType.ColumnCount, value, terms)
	{ }

	internal ColumnCountProperty(CssValue2 values)
		: base(PropertyType.ColumnCount, values)
	{ }

	private ColumnCountProperty()
	{ }
	#endregion

	internal override CssValue2 Create(System.Collections.Generic.IList<ComponentValue> terms)
	{
		var term = new ExpressionEvaluator(this.GetPropertyType(), terms);
		// Validate is called before Evaluate, so the terms are checked before a value is built.
		// The Create methods of navigation and outline-offset skip this step.
		term.Validate();
		return new CssValue2(term.Evaluate());
	}
	protected override ParserList<CssValue2> CreateEmpty()
	{
		return new ColumnCountProperty();
	}
	public static ColumnCountProperty Default()
	{
		return new ColumnCountProperty(CssValue2.Auto());
	}
}
