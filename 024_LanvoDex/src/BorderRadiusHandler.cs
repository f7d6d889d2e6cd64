/*
 * Parses the border-radius shorthand: the token list is split at one divide operator into
 * horizontal and vertical radius lists of one to four tokens each, each list is widened to four
 * corners by ExpandToFourCorners, and one corner component per corner is added in top-left,
 * top-right, bottom-right, bottom-left order. When no vertical tokens follow, the horizontal radii
 * are reused.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderRadiusHandler : CssListProperty
{
	internal BorderRadiusHandler(TokenReader propertyToken, IList<TokenReader> tokens)
		: base(PropertyType.BorderRadius, propertyToken, tokens)
	{
	}

	private BorderRadiusHandler()
	{
	}

	protected override CssComponentList ResolveCornerRadii(IList<TokenReader> tokens, CssComponentList values)
	{
		IList<TokenReader> horizontal;
		IList<TokenReader> vertical;
		bool flag;
		if (tokens.Count == 0)
		{
			throw new CssParseException(this.ipi());
		}
		horizontal = new List<TokenReader>();
		vertical = new List<TokenReader>();
		// flag stays true until the first divide; a second divide throws at that token.
		flag = true;
		using (IEnumerator<TokenReader> enumerator = tokens.GetEnumerator())
		{
			TokenReader current;
			while (enumerator.MoveNext())
			{
				current = enumerator.Current;
				if (current.wlx() == TokenType.OperatorDevide)
				{
					if (!flag)
					{
						throw new CssParseException(current);
					}
					flag = false;
				}
				else if (flag)
				{
					horizontal.Add(current);
				}
				else
				{
					vertical.Add(current);
				}
			}
		}
		// Five or more tokens on either side throw at the fifth token, which also keeps CopyTo
		// within the four-slot array.
		if (horizontal.Count > 4)
		{
			throw new CssParseException(horizontal[4]);
		}
		if (vertical.Count > 4)
		{
			throw new CssParseException(vertical[4]);
		}
		if (horizontal.Count == 0)
		{
			throw new CssParseException(this.ipi());
		}
		horizontal = ExpandToFourCorners(horizontal);
		if (vertical.Count == 0)
		{
			vertical = horizontal;
		}
		else
		{
			vertical = ExpandToFourCorners(vertical);
		}
		values.Add(new TopLeftRadius(ipi(), new TokenReader[2]
		{
			horizontal[0],
			vertical[0]
		}));
		values.Add(new TopRightRadius(ipi(), new TokenReader[2]
		{
			horizontal[1],
			vertical[1]
		}));
		values.Add(new BottomRightRadius(ipi(), new TokenReader[2]
		{
			horizontal[2],
			vertical[2]
		}));
		values.Add(new BottomLeftRadius(ipi(), new TokenReader[2]
		{
			horizontal[3],
			vertical[3]
		}));
		return values;
	}

	/// <summary>
	/// Fills missing corners as the CSS shorthand does: [a] gives a,a,a,a; [a,b] gives a,b,a,b;
	/// [a,b,c] gives a,b,c,b; four tokens are copied as they are.
	/// </summary>
	private static IList<TokenReader> ExpandToFourCorners(IList<TokenReader> tokens)
	{
		TokenReader[] array = new TokenReader[4];
		tokens.CopyTo(array, 0);
		switch (tokens.Count)
		{
		case 1:
			array[1] = array[2] = array[3] = tokens[0];
			break;
		case 2:
			array[2] = tokens[0];
			array[3] = tokens[1];
			break;
		case 3:
			array[3] = tokens[1];
			break;
		}
		return array;
	}

	protected override CssComponentList CreateDefaultValues()
	{
		return new CssComponentList
		{
			TopLeftRadius.ajcm(),
			TopRightRadius.rav(),
			BottomRightRadius.ahlk(),
			BottomLeftRadius.ahll()
		};
	}

	protected override CssPropertyBase<CssAnimationValue> CreateHandler()
	{
		return new BorderRadiusHandler();
	}
}
