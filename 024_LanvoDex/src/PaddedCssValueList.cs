/*
 * Holds four lengths read from up to four terms, plus an optional fill keyword kept as a flag.
 * Missing sides are filled from the given ones before each is converted with LengthConverter. The
 * parameterless constructor sets all four to 100 percent, and BuildCssString formats the four
 * lengths and adds a suffix when the flag is set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PaddedCssValueList: PropertyValueBase
{
	private CssLength first;

	private CssLength second;

	private CssLength third;

	private CssLength fourth;

	private bool flagged;

	internal PaddedCssValueList(IList<CssTerm> terms)
		: base(terms[0])
	{
		IList<CssTerm> list = new List<CssTerm>();
		foreach (CssTerm term in terms)
		{
			// The fill keyword may appear anywhere but only once; a second one throws.
			if (term.wiq() == TokenType.KeywordFill)
			{
				if (flagged)
				{
					throw new CssParseException(term);
				}
				flagged = true;
				continue;
			}
			list.Add(term);
		}
		// More than four remaining terms throws with the fifth, and this check also keeps CopyTo
		// within the four-slot array.
		if (list.Count > 4)
		{
			throw new CssParseException(list[4]);
		}
		list = ExpandToFour(list);
		IValueConverter<CssLength> converter = new LengthConverter();
		first = converter.__n5feceb66ffc86f38d952786c(list[0]);
		second = converter.__n5feceb66ffc86f38d952786c(list[1]);
		third = converter.__n5feceb66ffc86f38d952786c(list[2]);
		fourth = converter.__n5feceb66ffc86f38d952786c(list[3]);
	}

	internal PaddedCssValueList()
		: base(CssTerm.wis())
	{
		CssLength value = new CssLength(100f, CssUnitType.Percent);
		first = (second = (third = (fourth = value)));
	}

	private static IList<CssTerm> ExpandToFour(IList<CssTerm> terms)
	{
		CssTerm[] array = new CssTerm[4];
		terms.CopyTo(array, 0);
		// Missing slots repeat earlier ones: [a] gives a a a a, [a b] gives a b a b, [a b c] gives
		// a b c b, and four terms stay as they are.
		switch (terms.Count)
		{
		case 1:
			array[1] = terms[0];
			array[2] = terms[0];
			array[3] = terms[0];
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

	protected override string BuildCssString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendFormat(PdfNamedAction.b("G\u001e\u0002\u0013\u0016\u001b\u000b", 5), new object[]
		{
			GetFirst(),
			GetSecond(),
			GetThird(),
			GetFourth()
		});
		if (GetFlagged())
		{
			stringBuilder.Append(PdfNamedAction.b("", 5));
		}
		return stringBuilder.ToString();
	}

	public static PaddedCssValueList CreateDefault()
	{
		return new PaddedCssValueList();
	}

	public CssLength GetFirst()
	{
		return first;
	}

	public CssLength GetSecond()
	{
		return second;
	}

	public CssLength GetThird()
	{
		return third;
	}

	public CssLength GetFourth()
	{
		return fourth;
	}

	public bool GetFlagged()
	{
		return flagged;
	}

	public void SetFlagged(bool value)
	{
		flagged = value;
	}
}
