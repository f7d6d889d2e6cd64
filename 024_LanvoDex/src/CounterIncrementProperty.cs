/*
 * Models the counter-increment property as a typed property holding an sprᩆ value, which is either
 * parsed from terms by Header or supplied directly.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class CounterIncrementProperty : TypedProperty<sprᩆ>
{
	internal CounterIncrementProperty(TokenReader stringValue, IList<TokenReader> terms)
		: base(PropertyType.CounterIncrement, stringValue, terms)
	{
	}

	private CounterIncrementProperty()
	{
	}

	internal CounterIncrementProperty(sprᩆ value)
		: base(PropertyType.CounterIncrement, value)
	{
	}

	internal override sprᩆ Header(IList<TokenReader> terms)
	{
		sprⅿ valueReader = new sprⅿ(ᜊ(), terms);
		// A none keyword yields sprᩆ.ᜁ(), the same value CreateInitial uses, and the terms are not
		// parsed into a new sprᩆ.
		if (valueReader.ᜂ().ᜅ() == TokenType.KeywordNone)
		{
			return sprᩆ.ᜁ();
		}
		return new sprᩆ(terms);
	}

	protected override TypedProperty<sprᩆ> CreateEmpty()
	{
		return new CounterIncrementProperty();
	}

	public static CounterIncrementProperty CreateInitial()
	{
		return new CounterIncrementProperty(sprᩆ.ᜁ());
	}
}
