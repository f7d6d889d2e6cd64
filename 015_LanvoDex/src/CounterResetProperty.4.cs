/*
 * Parses counter-reset. A leading none keyword becomes the initial value; otherwise the full token
 * list goes to CounterResetValue.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class CounterResetProperty : PropertyBase<CounterResetValue>
{
    internal CounterResetProperty(CssToken item, IList<CssToken> items)
		: base(PropertyType.CounterReset, item, items)
	{
	}
	
	CounterResetProperty()
	{
	}
	
	internal CounterResetProperty(CounterResetValue item)
		: base(PropertyType.CounterReset, item)
	{
	}
	
	internal override CounterResetValue ParseValue(IList<CssToken> items)
	{
		var expr = new ValueReader(GetOwner(), items);
		
		// Only the first value is examined, so none followed by more tokens still yields the
		// initial value and the extra tokens are dropped.
		if (expr.FirstValue().Type() == TokenType.KeywordNone)
		{
			return CounterResetValue.CreateInitial();
		}
		
		// For any other first token, the original token list, not the reader, is given to
		// CounterResetValue to interpret.
		return new CounterResetValue(items);
	}
	
	protected override PropertyBase<CounterResetValue> CreateDefault()
	{
		return new CounterResetProperty();
	}
	
	public static CounterResetProperty CreateInitial()
	{
		return new CounterResetProperty(CounterResetValue.CreateInitial());
	}
}
