/*
 * Builds a four-sided rectangle property (top, right, bottom, left) from up to four length terms,
 * expanding shorter lists the way CSS box shorthands do. A fill keyword term sets the important
 * flag and is not counted as a value. FormatValue writes the sides back in that order, and the
 * parameterless constructor sets every side to 100%.
 */
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class RectProperty : CssPropertyBase2
{
	/// <summary>
	/// Needs at least one term, because terms[0] is passed to the base before the loop runs.
	/// </summary>
	internal RectProperty(IList<CssTerm> terms) : base(terms[0])
    {
        IList<CssTerm> values = new List<CssTerm>();
        IValueParser<CssValue> parser;
        foreach (CssTerm term in terms)
        {
            if (term.wjk() == TokenType.KeywordFill)
            {
                // A second fill keyword throws, so the flag can be set only once.
                if (important)
                    throw new CssParseException(term);
                important = true;
            }
            else
                values.Add(term);
        }
        // The fifth value is reported as the error, and this check keeps CopyTo within the
        // four-slot array.
        if (values.Count > 4)
            throw new CssParseException(values[4]);
        values = ExpandToFour(values);
        parser = new LengthParser();
        top = parser.__n5feceb66ffc86f38d952786c(values[0]);
        right = parser.__n5feceb66ffc86f38d952786c(values[1]);
        bottom = parser.__n5feceb66ffc86f38d952786c(values[2]);
        left = parser.__n5feceb66ffc86f38d952786c(values[3]);
    }
	
    internal RectProperty() : base(CssTerm.wjm())
	{
		var value = new CssValue(100f, CssUnitType.Percent);
		top = right = bottom = left = value;
	}
	
    /// <summary>
    /// One value fills all sides. Two values give top and bottom the first and right and left the
    /// second. Three values copy the second into left. Four values pass through unchanged.
    /// </summary>
    private static IList<CssTerm> ExpandToFour(IList<CssTerm> values)
	{
		CssTerm[] result = new CssTerm[4];
		values.CopyTo(result, 0);
		switch (values.Count)
		{
			case 1:
				result[1] = result[2] = result[3] = values[0];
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
	
	[SpecialName]
    protected override string FormatValue()
    {
        StringBuilder builder = new StringBuilder();
        // The sides are written separated by spaces, for example "10px 5px 10px 5px".
        builder.AppendFormat("{0} {1} {2} {3}", GetTop(), GetRight(), GetBottom(), GetLeft());
        if (IsImportant())
            builder.Append("");
        return builder.ToString();
    }

    [SpecialName]
    public static RectProperty Create()
    {
        return new RectProperty();
    }

    [SpecialName]
    public CssValue GetTop()
    {
        return top;
    }

    [SpecialName]
    public CssValue GetRight()
    {
        return right;
    }

    [SpecialName]
    public CssValue GetBottom()
    {
        return bottom;
    }

    [SpecialName]
    public CssValue GetLeft()
    {
        return left;
    }

    [SpecialName]
    public bool IsImportant()
    {
        return important;
    }

    [SpecialName]
    public void SetImportant(bool value)
    {
        important = value;
    }
}
