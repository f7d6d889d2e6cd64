/*
 * Defines drop-initial-value as a typed property holding an InitialDropValue. It is built from a
 * token and a token list, or from a ready value, with CreateDefault providing the default.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///     Represent a property of type drop-initial-value.
/// </summary>
internal class DropInitialValueProperty : TypedStyleProperty<InitialDropValue>
{
	internal DropInitialValueProperty(TokenReader token, IList<TokenReader> list)
		: base(PropertyType.DropInitialValue, token, list)
	{
	}

	internal DropInitialValueProperty(InitialDropValue value)
		: base(PropertyType.DropInitialValue, value)
	{
	}

	private DropInitialValueProperty()
	{
	}

	internal override InitialDropValue TypedValue(IList<TokenReader> list)
	{
		// The property token and the list become one TokenSequence. Its ReadValue result is
		// wrapped directly, with no separate Validate call here; RestAfterProperty makes that call
		// before reading.
		TokenSequence seq = new TokenSequence(GetToken(), list);
		return new InitialDropValue(seq.ReadValue());
	}

	protected override TypedStyleProperty<InitialDropValue> CreateInstance()
	{
		return new DropInitialValueProperty();
	}

	[SpecialName]
	public static DropInitialValueProperty DefaultValue()
	{
		return new DropInitialValueProperty(InitialDropValue.CreateDefault());
	}
}
