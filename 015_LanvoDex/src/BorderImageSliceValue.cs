/*
 * Holds the four slice lengths and the fill flag of border-image-slice. The token constructor
 * takes out at most one fill keyword. It expands the remaining one to four tokens into top, right,
 * bottom and left through Split, and parses each side with CssValueParser. The parameterless
 * constructor sets every side to 100 percent. BuildText and FormatValue write the four sides,
 * followed by fill when it is set.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderImageSliceValue : CssExpression
{
    private CssLength sliceTop;
    private CssLength sliceRight;
    private CssLength sliceBottom;
    private CssLength sliceLeft;
    private bool fill;

    internal BorderImageSliceValue(IList<Token> param)
            : base(param[0])
    {
        IList<Token> left = new List<Token>();

        foreach (var t in param)
        {
            switch (t.Kind)
            {
                case TokenType.KeywordFill:
                    // Fill may appear once, in any position; a second fill throws at that token.
                    if (!fill)
                    {
                        fill = true;
                    }
                    else
                    {
                        throw new UnexpectedTokenException(t);
                    }
                    break;
                default:
                    left.Add(t);
                    break;
            }
        }

        // More than four non-fill tokens fail, and the fifth is reported.
        if (left.Count > 4) throw new UnexpectedTokenException(left[4]);
        else
        {
            left = Split(left);
            ValueParser<CssLength> parser = new CssValueParser();

            sliceTop = parser.Parse(left[0]);
            sliceRight = parser.Parse(left[1]);
            sliceBottom = parser.Parse(left[2]);
            sliceLeft = parser.Parse(left[3]);
        }
    }


    internal BorderImageSliceValue() : base(Token.CreateEmpty())
    {
        CssLength l = new CssLength(100f, CssUnitType.Percent);
        // All four sides share one CssLength instance.
        sliceTop = sliceRight = sliceBottom = sliceLeft = l;
    }

    /// <summary>
    /// Expands one to four values to four sides in CSS shorthand order. One value goes to all
    /// sides. Two values give [a, b, a, b], three give [a, b, c, b], and four are copied unchanged.
    /// </summary>
    static private IList<Token> Split(IList<Token> param)
    {
        var output = new Token[4];
        param.CopyTo(output, 0);
        var length = param.Count;

        switch (length)
        {
            case 1:
                output[1] = output[2] = output[3] = param[0];
                break;

            case 2:
                {
                    // With two values, bottom repeats top and left repeats right.
                    output[2] = param[0];
                    output[3] = param[1];
                }
                break;

            case 3:
                // With three values, left repeats right.
                output[3] = param[1];
                break;

            default:
                break;

        }
        return output;
    }


    protected override string BuildText()
    {
        return FormatValue;
    }

    protected string FormatValue
    {
        get
        {
            var output = new System.Text.StringBuilder();
            output.AppendFormat("{0}{1}{2}{3}", 
                sliceTop, 
                sliceRight, 
                sliceBottom, 
                sliceLeft
                );
            if (fill) { output.Append(" fill"); }
            return output.ToString();
        }
    }

    public static BorderImageSliceValue CreateDefaultValue() { return new BorderImageSliceValue(); }

       public CssLength Top
    {
        get { return sliceTop; }
    }

       public CssLength Right
    {
        get { return sliceRight; }
    }

       public CssLength Bottom
    {
        get { return sliceBottom; }
    }
       public CssLength Left
    {
        get { return sliceLeft; }
    }
       /// <summary>
       /// The setter changes fill after parsing, and the text that BuildText produces changes with
       /// it.
       /// </summary>
       public bool HasFill
    {
        get { return fill; }
        set { fill = value; }
    }
    
}
