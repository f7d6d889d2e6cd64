/*
 * Defines rest-after as a typed property holding a RestValue, built from a token and a token list
 * or from a ready value, with CreateDefault as the default.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///     Represent a property of type rest-after.
/// </summary>
internal class RestAfterProperty : TypedStyleProperty<RestValue>
{
	internal RestAfterProperty(TokenReader token, IList<TokenReader> list)
		: base(PropertyType.RestAfter, token, list)
	{
	}

	internal RestAfterProperty(RestValue value)
		: base(PropertyType.RestAfter, value)
	{
	}

	private RestAfterProperty()
	{
	}

	internal override RestValue TypedValue(IList<TokenReader> list)
	{
		TokenSequence seq = new TokenSequence(GetToken(), list);
		// Validate runs on the sequence before ReadValue, so its checks apply before any value is
		// built. The AlignmentAdjust and DropInitialValue properties read without calling it.
		seq.Validate();
		return new RestValue(seq.ReadValue());
	}

	protected override TypedStyleProperty<RestValue> CreateInstance()
	{
		return new RestAfterProperty();
	}

	[SpecialName]
	public static RestAfterProperty DefaultValue()
	{
		return new RestAfterProperty(RestValue.CreateDefault());
	}
}
