/*
 * Splits a line-stacking shorthand into per-keyword declarations: strategy keywords, ruby keywords
 * and shift keywords. Each token maps to its own declaration. CreateDefaultParts supplies one
 * default for each of the three parts.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class LineStackingProperty : CompositeProperty
{
    internal LineStackingProperty(CssToken token, IList<CssToken> values) : base(PropertyType.LineStacking, token, values)
    {
    }

    private LineStackingProperty()
    {
    }

    /// <summary>
    /// Declarations are appended in token order, one per token, and duplicates are kept. For
    /// example, tokens max-height then exclude-ruby add a strategy part and then a MaxHeightItem.
    /// Because there is no default branch, a token of any other type adds nothing and raises no
    /// error.
    /// </summary>
    protected override DeclarationList ParseLineStackingParts(IList<CssToken> tokens, DeclarationList declarations)
    {
        // An empty value is rejected, and the error points at the owning property token.
        if (tokens.Count == 0)
        {
            throw new CssUnexpectedTokenException(this.GetOwner());
        }
        foreach (CssToken token in tokens)
        {
            switch (token.Type())
            {
            case TokenType.KeywordInlineLineHeight:
            case TokenType.KeywordBlockLineHeight:
            case TokenType.KeywordMaxHeight:
            case TokenType.KeywordGridHeight:
                // Each part gets a one-element token array holding just this keyword.
                declarations.Add(new CssLineStackingStrategyProperty(this.GetOwner(), new CssToken[]
                {
                    token
                }));
                break;
            case TokenType.KeywordExcludeRuby:
            case TokenType.KeywordIncludeRuby:
                declarations.Add(new MaxHeightItem(this.GetOwner(), new CssToken[]
                {
                    token
                }));
                break;
            case TokenType.KeywordConsiderShifts:
            case TokenType.KeywordDisregardShifts:
                declarations.Add(new LineStackingNodeItem(this.GetOwner(), new CssToken[]
                {
                    token
                }));
                break;
            }
        }
        return declarations;
    }

    /// <summary>
    /// Defaults follow the order strategy, ruby, shifts.
    /// </summary>
    protected override DeclarationList CreateDefaultParts()
    {
        DeclarationList list = new DeclarationList();
        list.Add(CssLineStackingStrategyProperty.CreateDefaultLineStacking());
        list.Add(MaxHeightItem.ahev());
        list.Add(LineStackingNodeItem.aivs());
        return list;
    }

    protected override PropertyBase<PropertyValue> CreateEmpty()
    {
        return new LineStackingProperty();
    }
}
