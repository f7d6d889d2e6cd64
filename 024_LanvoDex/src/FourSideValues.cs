/*
 * Holds four side lengths and a fill flag, either parsed from terms or defaulted to 100% on every
 * side. The parsing constructor strips one fill keyword, expands up to four remaining terms to
 * top, right, bottom and left with ExpandToFour, and parses each with LengthParser. BuildText
 * writes the four lengths back in that order and adds fill when HasFill is set, which SetHasFill
 * can change after parsing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FourSideValues : CssPropertyBase2
{
	private CssLength top;
	private CssLength right;
	private CssLength bottom;
	private CssLength left;
	private bool hasFill;

	/// <summary>
	/// The base call reads terms[0] before the loop runs, so the list must not be empty.
	/// </summary>
	internal FourSideValues(IList<CssTerm> terms)
		: base(terms[0])
	{
		IList<CssTerm> values = new List<CssTerm>();
		foreach (CssTerm item in terms)
		{
			// fill may sit anywhere among the lengths but only once; a second fill throws.
			if (item.xnz() == TokenType.KeywordFill)
			{
				if (hasFill)
				{
					throw new CssParseException(item);
				}
				hasFill = true;
				continue;
			}
			values.Add(item);
		}

		if (values.Count > 4)
			throw new CssParseException(values[4]);

		values = ExpandToFour(values);
		ILengthParser<CssLength> rect = new LengthParser();

		top = rect.__n5feceb66ffc86f38d952786c(values[0]);
		right = rect.__n5feceb66ffc86f38d952786c(values[1]);
		bottom = rect.__n5feceb66ffc86f38d952786c(values[2]);
		left = rect.__n5feceb66ffc86f38d952786c(values[3]);
	}

	internal FourSideValues()
		: base(CssTerm.xob())
	{
		CssLength fullLength = new CssLength(100, CssUnitType.Percent);
		top = right = bottom = left = fullLength;
	}

	/// <summary>
	/// Works the same way as BorderRadiusProperty.ExpandToFour: terms a b c become a b c b.
	/// </summary>
	private static IList<CssTerm> ExpandToFour(IList<CssTerm> values)
	{
		CssTerm[] result = new CssTerm[4];
		values.CopyTo(result, 0);
		
		switch (values.Count)
		{
			case 1:
				CssTerm first;
				result[1] = result[2] = result[3] = first = values[0];
				result[1] = first;
				break;
			
			case 2:
				result[2] = values[0];
				result[3] = values[1];
				break;
			
			case 3:
				result[3] = values[1];
				break;
		}
		
		return result;
	}
	protected override string BuildText()
	{
		StringBuilder text = new StringBuilder();
		if (HasFill())
		{
			text.Append(String.Format("{0} {1} {2} {3} fill", Top(), Right(), Bottom(), Left()));
		}
		else
		{
			text.Append(String.Format("{0} {1} {2} {3}", Top(), Right(), Bottom(), Left()));
		}
		return text.ToString();
	}
	public static FourSideValues Create()
	{
		return new FourSideValues();
	}
	public CssLength Top()
	{
		return top;
	}
	public CssLength Right()
	{
		return right;
	}
	public CssLength Bottom()
	{
		return bottom;
	}
	public CssLength Left()
	{
		return left;
	}
	public bool HasFill()
	{
		return hasFill;
	}
	public void SetHasFill(bool value)
	{
		hasFill = value;
	}
}
