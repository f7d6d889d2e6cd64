/*
 * Represents the counter-increment property, built either from parsed terms or from a ready
 * CounterValue.
 */
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class CounterIncrementProperty : CssProperty<CounterValue>
{
	internal CounterIncrementProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.CounterIncrement, term, terms)
	{
	}

	private CounterIncrementProperty()
	{
	}

	internal CounterIncrementProperty(CounterValue value) : base(PropertyType.CounterIncrement, value)
	{
	}

	internal override CounterValue Parse(IList<CssTerm> terms)
	{
		CssValueCursor cursor = new CssValueCursor(this.itt(), terms);
		// The none keyword maps to rut(), the same value CreateDefault uses; any other input
		// passes the whole term list to CounterValue.
		if (cursor.aclg().xuk() == TokenType.KeywordNone)
		{
			return CounterValue.rut();
		}
		return new CounterValue(terms);
	}

	/// <summary>
	/// Uses the parameterless constructor, which passes nothing to the base.
	/// </summary>
	protected override CssProperty<CounterValue> CreateEmpty()
	{
		return new CounterIncrementProperty();
	}

	public static CounterIncrementProperty CreateDefault()
	{
		return new CounterIncrementProperty(CounterValue.rut());
	}
}
