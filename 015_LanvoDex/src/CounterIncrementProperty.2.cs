/*
 * Defines the counter-increment property, whose value is a CounterResetValue built from the
 * declaration tokens or taken from CounterResetValue.qvc.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Exceptions;

internal class CounterIncrementProperty : PropertyBase<CounterResetValue>
{
	internal CounterIncrementProperty(CssToken token, IList<CssToken> values) : base(PropertyType.CounterIncrement, token, values)
	{
	}

	private CounterIncrementProperty()
	{
	}

	internal CounterIncrementProperty(CounterResetValue value) : base(PropertyType.CounterIncrement, value)
	{
	}

	/// <summary>
	/// Only the first value decides the path. The none keyword yields CounterResetValue.qvc, the
	/// same value CreateDefault uses, and anything else hands the full token list, first token
	/// included, to the CounterResetValue constructor.
	/// </summary>
	internal override CounterResetValue Parse(IList<CssToken> values)
	{
		ValueReader reader = new ValueReader(base.GetOwner(), values);
		if (reader.FirstValue().Type() == TokenType.KeywordNone)
		{
			return CounterResetValue.qvc();
		}
		return new CounterResetValue(values);
	}

	/// <summary>
	/// Returns an instance from the private constructor, which passes no property type or value.
	/// </summary>
	protected override PropertyBase<CounterResetValue> CreateInstance()
	{
		return new CounterIncrementProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static CounterIncrementProperty CreateDefault()
	{
		return new CounterIncrementProperty(CounterResetValue.qvc());
	}
}
