/*
 * Parses line-stacking tokens by turning each token into its own single-token value of one of
 * three kinds, chosen by keyword group; any other token throws. Unlike grouped parsing, repeated
 * keywords of one kind each add a separate entry, in input order.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LineStackingProperty : AnimationPropertyBase
{
	internal LineStackingProperty(CssTokenReader A_0, IList<CssTokenReader> A_1)
		: base(PropertyType.LineStacking, A_0, A_1)
	{
	}

	private LineStackingProperty()
	{
	}

	protected override PropertyList2 ParseValues(IList<CssTokenReader> A_0, PropertyList2 A_1)
	{
		// Empty input throws with jrp() instead of returning any defaults.
		if (A_0.Count == 0)
		{
			throw new UrlParseException(jrp());
		}
		foreach (CssTokenReader token in A_0)
		{
			TokenType token_ty = token.zcw();
			switch (token_ty)
			{
			case TokenType.KeywordInlineLineHeight:
			case TokenType.KeywordBlockLineHeight:
			case TokenType.KeywordMaxHeight:
			case TokenType.KeywordGridHeight:
				A_1.Add(new spr7831(jrp(), new CssTokenReader[] { token }));
				continue;
			case TokenType.KeywordExcludeRuby:
			case TokenType.KeywordIncludeRuby:
				A_1.Add(new spr3396(jrp(), new CssTokenReader[] { token }));
				continue;
			case TokenType.KeywordConsiderShifts:
			case TokenType.KeywordDisregardShifts:
				A_1.Add(new spr13256(jrp(), new CssTokenReader[] { token }));
				continue;
			}
			// This is reached only when no case matched, because every case continues the loop;
			// values for earlier tokens are already in A_1 by then.
			throw new UrlParseException(token);
		}
		return A_1;
	}

	/// <summary>
	/// Supplies one default per kind, in the same kind order as the switch.
	/// </summary>
	protected override PropertyList2 GetInitialValues()
	{
		return new PropertyList2
		{
			spr7831.zeb(),
			spr3396.alnm(),
			spr13256.ankq()
		};
	}

	protected override TypedCssProperty<CssNode> CreateEmpty()
	{
		return new LineStackingProperty();
	}
}
