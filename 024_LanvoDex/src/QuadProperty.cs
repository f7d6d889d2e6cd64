/*
 * Holds four lengths in top, right, bottom, left order, parsed from one to four terms with the
 * usual shorthand expansion, plus a flag for at most one fill keyword. The default instance sets
 * every side to 100 percent.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class QuadProperty : CssDeclaration
{
    #region 构造

    /// <summary>
    /// The first term, even when it is fill, becomes the base term. A second fill, or a fifth term
    /// that is not fill, throws at that term.
    /// </summary>
    internal QuadProperty(IList<CssTerm> values)
        : base(values[0])
    {
        IList<CssTerm> vs = new List<CssTerm>();

        foreach (var value in values)
        {
            if (value.GetTokenType() != TokenType.KeywordFill)
            {
                vs.Add(value);
            }
            else if (!fillSeen)
            {
                fillSeen = true;
            }
            else
            {
                throw new CssParseException(value);
            }
        }

        if (vs.Count > 4)
        {
            throw new CssParseException(vs[4]);
        }
        // Normalize pads the list to four terms before parsing, so indexes 0 to 3 are filled for
        // every count from one to four.
        vs = Normalize(vs);

        CssParserBase<CssLength> type = new CssLengthParser();
        topValue = type.NormalizeType(vs[0]);
        rightValue = type.NormalizeType(vs[1]);
        bottomValue = type.NormalizeType(vs[2]);
        leftValue = type.NormalizeType(vs[3]);

    }

    /// <summary>
    /// Uses an empty term as the base, and all four sides share one CssLength instance.
    /// </summary>
    internal QuadProperty()
        : base(CssTerm.Create())
    {
        CssLength initLenth = new CssLength(100f, CssUnitType.Percent);
        topValue = rightValue = bottomValue = leftValue = initLenth;
    }

    #endregion
    /// <summary>
    /// Fills in missing sides from the ones given. One term sets all four sides; two terms give top
    /// and bottom the first and right and left the second; three terms copy right to left. Example:
    /// '10px 20px' gives 10px, 20px, 10px, 20px.
    /// </summary>
    private static IList<CssTerm> Normalize(IList<CssTerm> vs)
    {
        CssTerm[] result = new CssTerm[4];
        vs.CopyTo(result, 0);
        switch (vs.Count)
        {
            case 1:
                result[1] = result[2] = result[3] = vs[0];
                break;
            case 2:
                result[2] = vs[0];
                result[3] = vs[1];
                break;
            case 3:
                result[3] = vs[1];
                break;
        }
        return result;
    }

    public static QuadProperty CreateDefault()
    {
        return new QuadProperty();
    }

    public CssLength Top()
    {
        return topValue;
    }

    public CssLength Right()
    {
        return rightValue;
    }

    public CssLength Bottom()
    {
        return bottomValue;
    }

    public CssLength Left()
    {
        return leftValue;
    }

    public bool IsFillSeen()
    {
        return fillSeen;
    }

    public void SetFillSeen(bool value)
    {
        fillSeen = value;
    }

    /// <summary>
    /// Prints the four sides in top, right, bottom, left order and adds fill when one was seen.
    /// </summary>
    protected override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("background-position: {0} {1} {2} {3}", Top(), Right(), Bottom(), Left());
        if (IsFillSeen())
        {
            sb.Append(" fill");
        }
        return sb.ToString();
    }


    private bool fillSeen;
    private CssLength topValue;
    private CssLength rightValue;
    private CssLength bottomValue;
    private CssLength leftValue;
}
