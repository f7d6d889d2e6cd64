/*
 * Parses a box shorthand of one to four lengths, plus an optional single fill keyword, into top,
 * right, bottom and left CssLength values. The constructor strips fill, expands the remaining
 * terms to four by the usual CSS side rules and converts each one with CssUnitParser. ToCssText
 * writes the four sides back out, and the default instance sets every side to 100%.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class BoxShorthand : CssValueProperty
{
	internal BoxShorthand(IList<CssTerm> terms)
		: base(terms[0])
	{
		IList<CssTerm> list = new List<CssTerm>();
		foreach (CssTerm item in terms)
		{
			if (item.GetTokenType() == TokenType.KeywordFill)
			{
				// A second fill keyword is rejected, so fill may appear at most once, anywhere
				// among the terms.
				if (fillSeen)
				{
					throw new CssParseException(item);
				}
				fillSeen = true;
			}
			else
			{
				list.Add(item);
			}
		}
		// More than four lengths fail on the fifth term, which also keeps CopyTo within the
		// four-slot array.
		if (list.Count > 4)
		{
			throw new CssParseException(list[4]);
		}
		IList<CssTerm> source = ExpandToFour(list);
		ITermConverter<CssLength> converter = new CssUnitParser();
		top = converter.Convert(source[0]);
		right = converter.Convert(source[1]);
		bottom = converter.Convert(source[2]);
		left = converter.Convert(source[3]);
	}

	internal BoxShorthand()
		: base(CssTerm.CreateEmpty())
	{
		CssLength value = new CssLength(100f, CssUnitType.Percent);
		CssLength value2 = (left = value);
		value2 = (bottom = value2);
		value2 = (right = value2);
		top = value2;
	}

	private static IList<CssTerm> ExpandToFour(IList<CssTerm> terms)
	{
		CssTerm[] array = new CssTerm[4];
		terms.CopyTo(array, 0);
		// Missing sides copy given ones: one term fills all four, two give top/bottom and
		// right/left, and three copy right to left. Four terms are used as they are.
		switch (terms.Count)
		{
		case 2:
		{
			array[2] = terms[0];
			array[3] = terms[1];
			break;
		}
		case 1:
		{
			array[3] = (array[2] = (array[1] = terms[0]));
			break;
		}
		case 3:
		{
			array[3] = terms[1];
			break;
		}
		}
		return array;
	}

	[SpecialName]
	protected override string ToCssText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendFormat(spr3658.s0313va2b01621(4293196828u), Top(), Right(), Bottom(), Left());
		if (IsFillSeen())
		{
			stringBuilder.Append(spr3658.s0313va2b01621(4293178393u));
		}
		return stringBuilder.ToString();
	}

	[SpecialName]
	public static BoxShorthand CreateDefault()
	{
		return new BoxShorthand();
	}

	[SpecialName]
	public CssLength Top()
	{
		return top;
	}

	[SpecialName]
	public CssLength Right()
	{
		return right;
	}

	[SpecialName]
	public CssLength Bottom()
	{
		return bottom;
	}

	[SpecialName]
	public CssLength Left()
	{
		return left;
	}

	[SpecialName]
	public bool IsFillSeen()
	{
		return fillSeen;
	}

	[SpecialName]
	public void SetFillSeen(bool value)
	{
		fillSeen = value;
	}
}
