/*
 * Models the counter-increment property. Parse peeks at the first token through a CssTokenReader.
 * If it is the none keyword, Parse returns the value from CounterIncrementValue.qxj(). Otherwise
 * it hands the full token list to a new CounterIncrementValue. CreateDefault uses that same qxj()
 * value. CreateNew gives the base class a blank instance through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;


internal  class  CounterIncrementProperty : CssProperty<CounterIncrementValue>
{
	internal  CounterIncrementProperty(ComponentValue2 item, IList<ComponentValue2> items) : base(PropertyType.CounterIncrement, item, items)
	{
	}
	private  CounterIncrementProperty()
	{
	}
	internal  CounterIncrementProperty(CounterIncrementValue value) : base(PropertyType.CounterIncrement, value)
	{
	}
	internal override  CounterIncrementValue  Parse(IList<ComponentValue2> items)
	{
		CssTokenReader cssValueParser = new CssTokenReader(ilz(), items);
		// Only the first token is checked here. Tokens after a leading none are ignored, and all
		// other input is validated inside CounterIncrementValue.
		if (cssValueParser.aaow().wit() == TokenType.KeywordNone)
		{
			return CounterIncrementValue.qxj();
		}
		return new CounterIncrementValue(items);
	}
	protected override   CssProperty<CounterIncrementValue>  CreateNew()
	{
		return new CounterIncrementProperty();
	}
	public static   CounterIncrementProperty  CreateDefault
	{
		get
		{
			return new CounterIncrementProperty(CounterIncrementValue.qxj());
		}
	}
}
