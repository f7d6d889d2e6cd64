/*
 * Expands the border-radius shorthand into four per-corner radius declarations. Terms are split at
 * a divide operator into horizontal and vertical radii, and ExpandToFour widens each side to four
 * values. The two sides are then paired by corner in top-left, top-right, bottom-right,
 * bottom-left order, the same order the defaults use.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderRadiusProperty : CssPropertyParser
{
	internal BorderRadiusProperty(CssTerm name, IList<CssTerm> values) : base(PropertyType.BorderRadius, name, values)
	{
	}

	private BorderRadiusProperty()
	{
	}

	protected override PropertyList ResolveBoxDeclarations(IList<CssTerm> terms, PropertyList declarations)
	{
		if (terms.Count == 0)
		{
			throw new ParseException2(GetPropertyTerm());
		}
		IList<CssTerm> horizontal = new List<CssTerm>();
		IList<CssTerm> vertical = new List<CssTerm>();
		// True until the first divide operator is seen; a second divide operator is reported as an
		// error at that term.
		bool flag = true;
		using (IEnumerator<CssTerm> enumerator = terms.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				CssTerm current = enumerator.Current;
				if (current.GetTokenType() != TokenType.OperatorDevide)
				{
					if (!flag)
					{
						vertical.Add(current);
					}
					else
					{
						horizontal.Add(current);
					}
				}
				else
				{
					if (!flag)
					{
						throw new ParseException2(current);
					}
					flag = false;
				}
			}
		}
		// More than four values on one side is reported at the fifth term.
		if (horizontal.Count > 4)
		{
			throw new ParseException2(horizontal[4]);
		}
		if (vertical.Count > 4)
		{
			throw new ParseException2(vertical[4]);
		}
		// Nothing before the divide, as in "/ 5px", is rejected; nothing after it makes the
		// vertical radii reuse the horizontal ones.
		if (horizontal.Count == 0)
		{
			throw new ParseException2(GetPropertyTerm());
		}
		horizontal = ExpandToFour(horizontal);
		if (vertical.Count == 0)
		{
			vertical = horizontal;
		}
		else
		{
			vertical = ExpandToFour(vertical);
		}
		// Example: "10px 20px / 5px" gives top-left 10px/5px and top-right 20px/5px.
		declarations.Add(new TopLeftRadiusDeclaration(GetPropertyTerm(), new CssTerm[] { horizontal[0], vertical[0] }));
		declarations.Add(new TopRightRadiusDeclaration(GetPropertyTerm(), new CssTerm[] { horizontal[1], vertical[1] }));
		declarations.Add(new BottomRightRadiusDeclaration(GetPropertyTerm(), new CssTerm[] { horizontal[2], vertical[2] }));
		declarations.Add(new BottomLeftRadiusDeclaration(GetPropertyTerm(), new CssTerm[] { horizontal[3], vertical[3] }));
		return declarations;
	}

	/// <summary>
	/// Takes one to four terms: one fills every corner, two give a,b,a,b, three give a,b,c,b, and
	/// four stay unchanged.
	/// </summary>
	private static IList<CssTerm> ExpandToFour(IList<CssTerm> terms)
	{
		CssTerm[] array = new CssTerm[4];
		terms.CopyTo(array, 0);
		int count = terms.Count;
		switch (count)
		{
		case 1:
			array[1] = array[2] = array[3] = terms[0];
			break;
		case 2:
			array[2] = terms[0];
			array[3] = terms[1];
			break;
		case 3:
			array[3] = terms[1];
			break;
		}
		return array;
	}

	protected override PropertyList GetDefaultBoxDeclarations()
	{
		return new PropertyList
		{
			TopLeftRadiusDeclaration.CreateDefault(),
			TopRightRadiusDeclaration.CreateDefault(),
			BottomRightRadiusDeclaration.CreateDefault(),
			BottomLeftRadiusDeclaration.CreateDefault()
		};
	}

	protected override CssProperty3<HandlerValue> CreateInstance()
	{
		return new BorderRadiusProperty();
	}
}
