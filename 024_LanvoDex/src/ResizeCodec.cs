/*
 * Converts the CSS resize value between Resize enum members and both text and parser tokens. One
 * overload writes a member as a string, one reads a string without regard to case, and one reads a
 * CssToken by its token type. Unknown input makes the string overloads throw ArgumentException,
 * while the token overload returns false.
 */
using System;

using LanvoDex.Graphics;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ResizeCodec : CssValueCodec<Resize>
{
    /// <summary>
    /// Each of the four Resize members maps to one literal; any other value falls through to the
    /// throw.
    /// </summary>
    public override string __n5feceb66ffc86f38d952786c(Resize A_0)
    {
        switch (A_0)
        {
            case Resize.None :
                return "&quot;none&quot;";
            case Resize.Both :
                return "&quot;both&quot;";
            case Resize.Horizontal :
                return "&quot;horizontal&quot;";
            case Resize.Vertical :
                return "&quot;vertical&quot;";
        }

        throw new ArgumentException("&quot;value&quot;");
    }

    public override bool __n5feceb66ffc86f38d952786c(string A_0, out Resize A_1)
    {
        string value;

        // Lowercasing first lets input in any letter case match the lowercase literals.
        if ((value = A_0.ToLower()) != null)
        {
            if (value == "&quot;none&quot;")
            {
                A_1 = Resize.None;
                return true;
            }

            if (value == "&quot;both&quot;")
            {
                A_1 = Resize.Both;
                return true;
            }

            if (value == "&quot;horizontal&quot;")
            {
                A_1 = Resize.Horizontal;
                return true;
            }

            if (value == "&quot;vertical&quot;")
            {
                A_1 = Resize.Vertical;
                return true;
            }
        }

        // Unmatched text throws rather than returning false.
        throw new ArgumentException("&quot;value&quot;");
    }

    public override bool __n5feceb66ffc86f38d952786c(CssToken A_0, out Resize A_1)
    {
        TokenType type = A_0.yrr();

        switch (type)
        {
            case TokenType.KeywordHorizontal :
                A_1 = Resize.Horizontal;
                return true;
            case TokenType.KeywordVertical :
                A_1 = Resize.Vertical;
                return true;
            case TokenType.KeywordNone :
                A_1 = Resize.None;
                return true;
            case TokenType.KeywordBoth :
                A_1 = Resize.Both;
                return true;
        }

        // The out parameter must be assigned before returning, so None is set even though false
        // signals no match.
        A_1 = Resize.None;
        return false;
    }
}
