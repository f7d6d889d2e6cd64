/*
 * Defines border-bottom-right-radius as a property whose value is a CornerRadiusPair. It is built
 * from a token and a token list or from a ready pair, and TypedValue requires at least one token
 * before building the pair.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///     Represent a property of type border-bottom-right-radius.
/// </summary>
internal class BorderBottomRightRadiusProperty : TypedStyleProperty<CornerRadiusPair>
{
	internal BorderBottomRightRadiusProperty(TokenReader token, IList<TokenReader> list)
		: base(PropertyType.BorderBottomRightRadius, token, list)
	{
	}

	internal BorderBottomRightRadiusProperty(CornerRadiusPair value)
		: base(PropertyType.BorderBottomRightRadius, value)
	{
	}

	private BorderBottomRightRadiusProperty()
	{
	}

	internal override CornerRadiusPair TypedValue(IList<TokenReader> list)
	{
		// With zero tokens there is nothing to build a pair from, so parsing fails at once and the
		// exception carries the property's own token.
		if (list.Count == 0)
		{
			throw new CssParseException(GetToken());
		}

		// The whole list is passed on, so how many tokens are used is decided by CornerRadiusPair.
		return new CornerRadiusPair(list);
	}

	protected override TypedStyleProperty<CornerRadiusPair> CreateInstance()
	{
		return new BorderBottomRightRadiusProperty();
	}

	[SpecialName]
	public static BorderBottomRightRadiusProperty DefaultValue()
	{
		return new BorderBottomRightRadiusProperty(CornerRadiusPair.CreateDefault());
	}
}
