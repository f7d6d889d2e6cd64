/*
 * Models the column-rule-width property as a ParserList of BorderWidthValue items. It overrides no
 * Create, so the base class turns terms into values. CreateEmpty returns a blank instance, and
 * Default returns a medium width.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class ColumnRuleWidthProperty : ParserList<BorderWidthValue>
{
	#region ctors and init
	internal ColumnRuleWidthProperty(ComponentValue value, IList<ComponentValue> terms)
		: base(PropertyType.ColumnRuleWidth, value, terms)
	{ }

	internal ColumnRuleWidthProperty(BorderWidthValue values)
		: base(PropertyType.ColumnRuleWidth, values)
	{ }

	private ColumnRuleWidthProperty()
	{ }
	#endregion
	protected override ParserList<BorderWidthValue> CreateEmpty()
	{
		return new ColumnRuleWidthProperty();
	}
	public static ColumnRuleWidthProperty Default()
	{
		return new ColumnRuleWidthProperty(BorderWidthValue.Medium());
	}
}
