/*
 * Models the outline-offset property as a ParserList of CssValue2 items. CreateEmpty returns a
 * blank instance, and Default a zero value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class OutlineOffsetProperty : ParserList<CssValue2>
{
	#region ctors and init
	internal OutlineOffsetProperty(ComponentValue value, IList<ComponentValue> terms)
		: base(PropertyType.OutlineOffset, value, terms)
	{ }

	private OutlineOffsetProperty(CssValue2 values)
		: base(PropertyType.OutlineOffset, values)
	{ }

	private OutlineOffsetProperty()
	{ }
	#endregion

	internal override CssValue2 Create(IList<ComponentValue> terms)
	{
		// Create evaluates the terms and wraps the result without a Validate step. This differs
		// from the column-count Create, which validates first.
		var term = new ExpressionEvaluator(this.GetPropertyType(), terms);
		return new CssValue2(term.Evaluate());
	}

	protected override ParserList<CssValue2> CreateEmpty()
	{
		return new OutlineOffsetProperty();
	}

	internal static OutlineOffsetProperty Default()
	{
		return new OutlineOffsetProperty(CssValue2.Zero());
	}
}
