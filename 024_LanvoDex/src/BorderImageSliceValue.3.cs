/*
 * Holds the four slice lengths and the fill flag for border-image-slice. The token constructor
 * takes fill out of the list, expands the remaining one to four values into top, right, bottom,
 * left order, and parses each with NumberValueParser. The parameterless constructor sets all four
 * to 100%. ToCssString writes the values back in that order with fill last.
 */
using System;
using System.Text;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents border-image-slice. Initial value:100%.
/// </summary>
internal class BorderImageSliceValue : ValueNode
{
    #region fields

    private CssLength3 top;

    private CssLength3 right;

    private CssLength3 bottom;

    private CssLength3 left;

    private bool filled = false;

    #endregion

    #region constructors

    /// <summary>
    /// Initialize.
    /// </summary>
    /// <param name="tokens">&lt;number&gt; | &lt;percentage&gt;{1,4} &amp;&amp; fill?.</param>
    internal BorderImageSliceValue(IList<CssToken2> tokens)
        : base(tokens[0])
    {
        // tokens[0] is passed to the base, so the list must not be empty. fill may sit anywhere in
        // the list and is kept out of normal.
        IList<CssToken2>
               normal = new List<CssToken2>();

        foreach (CssToken2 token in tokens)
        {
            if (token.zdu() != TokenType.KeywordFill)
                normal.Add(token);
            else
            {
                //发现fill, 并且fill已经出现过
                if (IsFilled())
                    throw new CssSyntaxException(token);
                //发现第一个fill
                else
                    filled = true;
            }
        }
        // Five or more values throw at the fifth; for "1 2 3 4 5" the error reports the token "5".
        if (normal.Count > 4) { throw new CssSyntaxException(normal[4]); }
        // After this call normal always has exactly four entries, so the four index reads below
        // are in range.
        normal = formatHrefValueTo4(normal);
        IValueParser<CssLength3> radiusLengthIntialier = new NumberValueParser();

        this.top = radiusLengthIntialier.__n5feceb66ffc86f38d952786c(normal[0]);
        this.right = radiusLengthIntialier.__n5feceb66ffc86f38d952786c(normal[1]);
        this.bottom = radiusLengthIntialier.__n5feceb66ffc86f38d952786c(normal[2]);
        this.left = radiusLengthIntialier.__n5feceb66ffc86f38d952786c(normal[3]);
    }

    /// <summary>
    /// Called when instance is initializing, initializes an isntance of <see cref="BorderImageSliceValue"/> class.
    /// </summary>
    internal BorderImageSliceValue()
        : base(CssToken2.zdw())
    {
        CssLength3 intial = new CssLength3(100, CssUnitType.Percent);
        // All four sides share one CssLength3 instance.
        top = right = bottom = left = intial;
    }

    #endregion

    #region privates

    static IList<CssToken2> formatHrefValueTo4(IList<CssToken2> tokens)
    {
        CssToken2[] retVal = new CssToken2[4];
        tokens.CopyTo(retVal, 0);

        // Expands like the box shorthand. One value a gives a a a a, two values a b give a b a b,
        // three values a b c give a b c b, and four are already in place from CopyTo.
        switch (tokens.Count)
        {
            case 1:
                retVal[1] = retVal[2] = retVal[3] = tokens[0];
                break;
            case 2:
                retVal[2] = tokens[0];
                retVal[3] = tokens[1];
                break;
            case 3:
                retVal[3] = tokens[1];
                break;
        }
        return retVal;
    }
    #endregion

    #region override

    /// <summary>
    /// Converts value to string.
    /// </summary>
    protected override string ToCssString()
    {
        StringBuilder builder = new StringBuilder();
        // An input of "10 20 fill" is written back as four values, the first pair repeated,
        // followed by fill.
        builder.AppendFormat("{0} {1} {2} {3}", Top(), Right(), Bottom(), Left());

        if (IsFilled())
        {
            builder.Append(" fill");
        }
        return builder.ToString();
    }

    #endregion

    #region statics

    //Initial value: 100%.
    public static BorderImageSliceValue CreateDefault()
    {
        return new BorderImageSliceValue();
    }

    #endregion

    #region properties

    public CssLength3 Top()
    {
        return top;
    }

    public CssLength3 Right()
    {
        return right;
    }

    public CssLength3 Bottom()
    {
        return bottom;
    }

    public CssLength3 Left()
    {
        return left;
    }

    public bool IsFilled()
    {
        return filled;
    }

    public void SetFilled(bool value)
    {
        // Changes only the flag; the four lengths are left as parsed.
        filled = value;
    }

    #endregion
}
