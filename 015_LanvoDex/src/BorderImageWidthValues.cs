/*
 * Stores the four sides of a border-image-width value, in the order top, right, bottom and left,
 * each as a length or the auto keyword. The token constructor takes one to four tokens, expands
 * them to four with the usual CSS shorthand rules in AdjustList, and then parses each side. The
 * parameterless constructor sets every side to the number 1, and BuildText writes the four sides
 * back, separated by spaces.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderImageWidthValues : CssExpression
{
    private LengthOrKeyword top;
    private LengthOrKeyword right;
    private LengthOrKeyword bottom;
    private LengthOrKeyword left;

    #region Constructors

    internal BorderImageWidthValues(IList<Token> expression)
        : base(expression[0])
    {
        // Lists of five or more tokens fail on the fifth token, so the copy into the four-slot
        // array in AdjustList cannot overflow.
        if (expression.Count > 4)
        {
            throw new UnexpectedTokenException(expression[4]);
        }

        IList<Token> tempList = AdjustList(expression);
        ValueParser<CssLength> singleTerm = new CssValueParser(true);
        // A side whose token is auto is stored as the auto keyword, and any other token must parse
        // as a CSS length through singleTerm.
        top = tempList[0].Kind == TokenType.KeywordAuto
                  ? LengthOrKeyword.Auto()
                  : LengthOrKeyword.FromLength(singleTerm.ReadFrom(tempList[0]));
        right = tempList[1].Kind == TokenType.KeywordAuto
                    ? LengthOrKeyword.Auto()
                    : LengthOrKeyword.FromLength(singleTerm.ReadFrom(tempList[1]));
        bottom = tempList[2].Kind == TokenType.KeywordAuto
                     ? LengthOrKeyword.Auto()
                     : LengthOrKeyword.FromLength(singleTerm.ReadFrom(tempList[2]));
        left = tempList[3].Kind == TokenType.KeywordAuto
                   ? LengthOrKeyword.Auto()
                   : LengthOrKeyword.FromLength(singleTerm.ReadFrom(tempList[3]));
    }

    internal BorderImageWidthValues()
        : base(Token.CreateEmpty())
    {
        // The initial value is the unitless number 1 on all four sides, not a length.
        var one = new LengthOrKeyword(1, CssUnitType.Number);
        top = right = bottom = left = one;
    }

    #endregion

    #region Private members

    /// <summary>
    /// Copies the given tokens into slots 0 to 3 and fills the slots that are still empty. One
    /// token goes to all four sides. For two tokens, "a b" gives a b a b, so top and bottom match
    /// and right and left match. For three tokens, "a b c" gives a b c b, so left copies right.
    /// Four tokens are kept as they are.
    /// </summary>
    private static IList<Token> AdjustList(IList<Token> oldExpression)
    {
        var factorble = new Token[4];
        oldExpression.CopyTo(factorble, 0);
        int count = oldExpression.Count;

        switch (count)
        {
            case 1:
                var temp = oldExpression[0];
                factorble[3] = factorble[1] = factorble[2] = temp;
                break;
            case 2:
                factorble[2] = oldExpression[0];
                factorble[3] = oldExpression[1];
                break;
            case 3:
                factorble[3] = oldExpression[1];
                break;
        }
        return factorble;
    }
    #endregion

    #region Overriden members

    protected override string BuildText()
    {
        var builder = new StringBuilder();
        const string format = "{0} {1} {2} {3}"; // top right bottom left
        builder.AppendFormat(format, Top(), Right(), Bottom(), Left());

        return builder.ToString();
    }
    #endregion

    public static BorderImageWidthValues CreateInitial()
    {
        return new BorderImageWidthValues();
    }

    public LengthOrKeyword Top()
    {
        return top;
    }

    public LengthOrKeyword Right()
    {
        return right;
    }

    public LengthOrKeyword Bottom()
    {
        return bottom;
    }

    public LengthOrKeyword Left()
    {
        return left;
    }
}
