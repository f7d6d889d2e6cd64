/*
 * Stateless helpers over CSS parser tokens. They classify colon prefixes, recognise comment-like
 * tokens and any of sixteen position symbol tokens, enforce an expected token type, strip quotes,
 * and group a token list so that an Important token attaches to the preceding group. The only
 * shared state is one compiled regex, which the static constructor builds.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Parser;

internal static class CssSelectorHelper
{
    private static Regex pseudoPattern;

    public static CssSelectorHelper.Pseudo ClassifyPseudo(ComponentValue2 token)
    {
        // The match is the leftmost run of one or two colons anywhere in the value, so ":hover"
        // has length 1 and gives Class, "::before" has length 2 and gives Element, and a value
        // without a colon has length 0 and falls through to Unidefined.
        int num = CssSelectorHelper.pseudoPattern.Match(token.GetValue()).Length;
        if (num == 1)
        {
            return CssSelectorHelper.Pseudo.Class;
        }
        if (num == 2)
        {
            return CssSelectorHelper.Pseudo.Element;
        }
        return CssSelectorHelper.Pseudo.Unidefined;
    }

    public static bool IsCommentToken(ComponentValue2 token)
    {
        // Comment, Cdo, Cdc and BadComment tokens all count as comment-like.
        if (TokenType.Comment != token.GetTokenType() && TokenType.Cdo != token.GetTokenType() && TokenType.Cdc != token.GetTokenType())
        {
            return TokenType.BadComment == token.GetTokenType();
        }
        return true;
    }

    public static void ExpectToken(ComponentValue2 token, TokenType type)
    {
        if (token.GetTokenType() == type)
        {
            return;
        }
        throw new TokenException(token);
    }

    public static bool IsBorderSymbol(ComponentValue2 token)
    {
        return TokenType.TopLeftSym == token.GetTokenType() || TokenType.TopCenterSym == token.GetTokenType() || TokenType.TopRightSym == token.GetTokenType() || TokenType.LeftTopSym == token.GetTokenType() || TokenType.RightTopSym == token.GetTokenType() || TokenType.LeftMiddleSym == token.GetTokenType() || TokenType.RightMiddleSym == token.GetTokenType() || TokenType.LeftBottomSym == token.GetTokenType() || TokenType.RightBottomSym == token.GetTokenType() || TokenType.BottomLeftSym == token.GetTokenType() || TokenType.BottomCenterSym == token.GetTokenType() || TokenType.BottomRightSym == token.GetTokenType() || TokenType.TopLeftCornerSym == token.GetTokenType() || TokenType.TopRightCornerSym == token.GetTokenType() || TokenType.BottomLeftCornerSym == token.GetTokenType() || TokenType.BottomRightCornerSym == token.GetTokenType();
    }

    public static string UnquoteString(ComponentValue2 token)
    {
        // Trim strips every leading and trailing quote of either kind, not a matched pair, so
        // "'x\"" also becomes x.
        return token.GetValue().Trim(new char[]
        {
            '\'',
            '"'
        });
    }

    public static IList<IList<ComponentValue2>> SplitIntoGroups(IList<ComponentValue2> tokens)
    {
        IEnumerator<ComponentValue2> enumerator = tokens.GetEnumerator();
        IList<IList<ComponentValue2>> list = new List<IList<ComponentValue2>>();
        int num = 0;
        while (enumerator.MoveNext())
        {
            if (TokenType.Important != enumerator.Current.GetTokenType())
            {
                // Every non-Important token opens its own group, so [a, Important, b] becomes [[a,
                // Important], [b]].
                list.Add(new List<ComponentValue2>());
                list[num].Add(enumerator.Current);
                num++;
            }
            else if (num != 0)
            {
                list[num - 1].Add(enumerator.Current);
            }
            else
            {
                // When no group exists yet, an Important token starts group 0 instead of attaching
                // to anything.
                list.Add(new List<ComponentValue2>());
                list[0].Add(enumerator.Current);
            }
        }
        return list;
    }

    static CssSelectorHelper()
    {
        CssSelectorHelper.pseudoPattern = new Regex(":{1,2}", RegexOptions.Compiled);
    }

    internal enum Pseudo : int
    {
        Unidefined,
        Class,
        Element
    }
}
