/*
 * Holds the four edge lengths of a border-image slice plus a fill flag. The list constructor
 * removes the fill keyword, pads one to four remaining tokens to four following edge shorthand
 * rules, and converts each one to a length. The parameterless constructor sets every edge to 100%.
 * FormatValues writes the edges back in top, right, bottom, left order and adds the fill marker
 * when the flag is set.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;
using System.Text;

internal partial class BorderImageSliceValue : EdgeValue
{
    /// <summary>
    /// The first token is passed to the base before the loop runs, so the list must not be empty. A
    /// second 'fill' anywhere in the list throws at that token.
    /// </summary>
    internal BorderImageSliceValue(IList<CssTerm> values) : base(values[0])
    {
        IList<CssTerm> values2 = new List<CssTerm>();
        foreach (CssTerm token in values)
        {
            if (token.Type == TokenType.KeywordFill)
            {
                if (this.fillSeen)
                {
                    throw new CssParseException(token);
                }
                this.fillSeen = true;
                continue;
            }
            values2.Add(token);
        }
        // Five or more tokens left after removing fill throw at the fifth one.
        if (values2.Count > 4)
        {
            throw new CssParseException(values2[4]);
        }
        values2 = ExpandValues(values2);
        IValueConverter<Length2> factory = new LengthConverter();
        this.topValue = factory.Convert(values2[0]);
        this.rightValue = factory.Convert(values2[1]);
        this.bottomValue = factory.Convert(values2[2]);
        this.leftValue = factory.Convert(values2[3]);
    }

    internal BorderImageSliceValue() : base(CssTerm.CreateEmpty())
    {
        Length2 value = new Length2(100f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
        this.topValue = (this.rightValue = (this.bottomValue = (this.leftValue = value)));
    }

    /// <summary>
    /// Fills the missing edges from the given ones. One token a gives a a a a, two tokens a b give
    /// a b a b, and three tokens a b c give a b c b. With four tokens the copy is returned
    /// unchanged.
    /// </summary>
    private static IList<CssTerm> ExpandValues(IList<CssTerm> value)
    {
        CssTerm[] tokenArray = new CssTerm[4];
        value.CopyTo(tokenArray, 0);
        int count = value.Count;
        switch (count)
        {
            case 1:
                tokenArray[1] = tokenArray[2] = tokenArray[3] = value[0];
                return tokenArray;

            case 2:
                tokenArray[2] = value[0];
                tokenArray[3] = value[1];
                return tokenArray;

            case 3:
                tokenArray[3] = value[1];
                return tokenArray;
        }
        return tokenArray;
    }

    protected override string FormatValues()
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendFormat("{0} {1} {2} {3}", new object[] { this.Top(), this.Right(), this.Bottom(), this.Left() });
        if (this.IsFillSeen())
        {
            builder.Append(" !fill");
        }
        return builder.ToString();
    }

    public static BorderImageSliceValue CreateDefault()
    {
        return new BorderImageSliceValue();
    }

    public Length2 Top()
    {
        return this.topValue;
    }

    public Length2 Right()
    {
        return this.rightValue;
    }

    public Length2 Bottom()
    {
        return this.bottomValue;
    }

    public Length2 Left()
    {
        return this.leftValue;
    }

    public bool IsFillSeen()
    {
        return this.fillSeen;
    }

    /// <summary>
    /// The flag can change after construction, so FormatValues reflects its current value rather
    /// than what was parsed.
    /// </summary>
    public void SetFillSeen(bool value)
    {
        this.fillSeen = value;
    }
}
