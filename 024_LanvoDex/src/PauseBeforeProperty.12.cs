/*
 * Models the pause-before property as a ParserList of CssValue2 items. Create evaluates the terms,
 * reads the result as a length or time, and pairs the evaluated term with that parsed value.
 * Default is a unitless 0.
 */
using System.Collections.Generic;
using System.Web;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class PauseBeforeProperty : ParserList<CssValue2>
{
	#region ctors and init
	internal PauseBeforeProperty(ComponentValue value, IList<ComponentValue> terms)
		: base(PropertyType.PauseBefore, value, terms)
	{ }

	private PauseBeforeProperty()
	{ }

	internal PauseBeforeProperty(CssValue2 values)
		: base(PropertyType.PauseBefore, values)
	{ }
	#endregion

	internal override CssValue2 Create(IList<ComponentValue> terms)
	{
		var evaluator = new ExpressionEvaluator(this.GetPropertyType(), terms);
		CssValue length;
		// The parser is built with its flag set, so a token with no unit from the switch becomes a
		// unitless number instead of failing. Only text with no leading number fails here, and it
		// throws ParseException2 on the evaluated term.
		if (!new LengthParser(true).TryParse(evaluator.Evaluate(), out length))
			throw new ParseException2(evaluator.Evaluate());
		return new CssValue2(evaluator.Evaluate(), length);
	}
	protected override ParserList<CssValue2> CreateEmpty()
	{
		return new PauseBeforeProperty();
	}
	public static PauseBeforeProperty Default()
	{
		return new PauseBeforeProperty(new CssValue2(ComponentValue.CreateDefault(), new CssValue(0f, CssUnitType.Number)));
	}
}
