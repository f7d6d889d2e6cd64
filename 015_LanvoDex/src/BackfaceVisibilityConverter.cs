/*
 * Converts BackfaceVisibility values to and from their keyword literals. Format returns the
 * literal for Visible or Hidden. The string TryParse compares the lower-cased text with those two
 * literals, and the token TryParse switches on the next token type.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Scanner;

internal class BackfaceVisibilityConverter : CssValueCreator<BackfaceVisibility>
{

    public override string Format(BackfaceVisibility value)
    {
        switch (value)
        {
            case BackfaceVisibility.Visible:
                return LiteralRetriever.Get(LiteralName.KeywordVisible);
            case BackfaceVisibility.Hidden:
                return LiteralRetriever.Get(LiteralName.KeywordHidden);
        }
        // A value outside the enum, such as a cast integer, reaches this throw.
        throw new ArgumentException(value.ToString());
    }

    public override bool TryParse(string str, out BackfaceVisibility cursor)
    {
        var str2 = str.ToLower();

        if (str2 == LiteralRetriever.Get(LiteralName.KeywordVisible))
        {
            cursor = BackfaceVisibility.Visible;
            return true;
        }
        if (str2 == LiteralRetriever.Get(LiteralName.KeywordHidden))
        {
            cursor = BackfaceVisibility.Hidden;
            return true;
        }
        // Text that matches neither literal throws here instead of returning false.
        throw new ArgumentException(str);
    }

    public override bool TryParse(TokenReader tokenStream, out BackfaceVisibility decoration)
    {
        // Any other token gives false, with Visible set only to fill the out parameter.
        switch (tokenStream.Next())
        {
            case TokenType.KeywordVisible:
                decoration = BackfaceVisibility.Visible;
                return true;
            case TokenType.KeywordHidden:
                decoration = BackfaceVisibility.Hidden;
                return true;
            default:
                decoration = BackfaceVisibility.Visible;
                return false;
        }
    }
}
