/*
 * Expands a border-radius shorthand into four corner declarations, each pairing a horizontal and a
 * vertical radius token. ExpandBorderRadiusValues splits the tokens at a slash and rejects more
 * than four tokens on either side. GetTokensByFull then pads each side to four. The results are
 * paired per corner in the order top-left, top-right, bottom-right, bottom-left.
 * CreateDefaultValues supplies the same four corners from their own defaults.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderRadiusProperty : CssMultiPartProperty
{
    internal BorderRadiusProperty(CssTerm directToken, IList<CssTerm> childTokens)
        : base(PropertyType.BorderRadius, directToken, childTokens)
    {

    }

    private BorderRadiusProperty()
        : base()
    {

    }

    protected override DeclarationList ExpandBorderRadiusValues(IList<CssTerm> tokens, DeclarationList terms)
    {
        IList<CssTerm> horizontalTokens;
        IList<CssTerm> verticalTokens;
        bool horizontal;

        // An empty value has nothing to expand, so the error is reported against the property's
        // own token.
        if (tokens.Count == 0)
            throw new CssParseException(GetDirectToken());

        horizontalTokens = new List<CssTerm>();
        verticalTokens = new List<CssTerm>();
        horizontal = true;

        foreach(CssTerm token in tokens)
        {
            // The first slash switches collection to the vertical list, and a second slash throws
            // at that slash token.
            if (token.GetTokenType() == TokenType.OperatorDevide)
            {
                if (!horizontal)
                    throw new CssParseException(token);

                horizontal = false;
                continue;
            }

            if (horizontal)
                horizontalTokens.Add(token);
            else
                verticalTokens.Add(token);
        }

        // The fifth token is the one reported, because four is the most a side can hold.
        if (horizontalTokens.Count > 4)
            throw new CssParseException(horizontalTokens[4]);

        if (verticalTokens.Count > 4)
            throw new CssParseException(verticalTokens[4]);

        // A value that begins with a slash has no horizontal radii and is rejected.
        if (horizontalTokens.Count == 0)
            throw new CssParseException(GetDirectToken());

        horizontalTokens = GetTokensByFull(horizontalTokens);

        // With no vertical radii, including a trailing slash with nothing after it, each corner
        // reuses its horizontal radius as its vertical one. Example: "10px 20px / 5px" gives
        // top-left (10px, 5px), top-right (20px, 5px), bottom-right (10px, 5px) and bottom-left
        // (20px, 5px).
        if (verticalTokens.Count == 0)
            verticalTokens = horizontalTokens;
        else
            verticalTokens = GetTokensByFull(verticalTokens);
        
        terms.Add(new TopLeftRadiusDeclaration(GetDirectToken(), new CssTerm[] { horizontalTokens[0], verticalTokens[0]}));
        terms.Add(new TopRightRadiusDeclaration(GetDirectToken(), new CssTerm[] { horizontalTokens[1], verticalTokens[1] }));
        terms.Add(new BottomRightRadiusDeclaration(GetDirectToken(), new CssTerm[] { horizontalTokens[2], verticalTokens[2] }));
        terms.Add(new BottomLeftRadiusDeclaration(GetDirectToken(), new CssTerm[] { horizontalTokens[3], verticalTokens[3] }));

        return terms;
    }

    /// <summary>
    /// Pads one to four tokens to exactly four in corner order: a → a a a a, a b → a b a b, and a b
    /// c → a b c b, while four tokens stay as given. CopyTo places the given tokens first, so
    /// callers must pass no more than four.
    /// </summary>
    private static IList<CssTerm> GetTokensByFull(IList<CssTerm> tokens)
    {
        CssTerm[] full = new CssTerm[4];

        tokens.CopyTo(full, 0);

        int length = tokens.Count;

        switch (length)
        {
            case 1:
                {
                    full[1] = full[2] = full[3] = tokens[0];
                    break;
                }
            case 2:
                {
                    full[2] = tokens[0];
                    full[3] = tokens[1];
                    break;
                }
            case 3:
                {
                    full[3] = tokens[1];
                    break;
                }
        }

        return full;
    }

    protected override DeclarationList CreateDefaultValues()
    {
        DeclarationList defaults = new DeclarationList();

        defaults.Add(TopLeftRadiusDeclaration.CreateDefault());
        defaults.Add(TopRightRadiusDeclaration.CreateDefault());
        defaults.Add(BottomRightRadiusDeclaration.CreateDefault());
        defaults.Add(BottomLeftRadiusDeclaration.CreateDefault());

        return defaults;
    }

    protected override CssPropertyBase<AnimationValue> CreateInstance()
    {
        return new BorderRadiusProperty();
    }
}
