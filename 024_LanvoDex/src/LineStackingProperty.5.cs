/*
 * Parses line-stacking terms into separate values and supplies defaults. ParseValues maps each
 * term on its own, so every recognised keyword becomes one entry in the caller's list, in input
 * order. CreateDefaultValues gives one default for each of the three value types.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LineStackingProperty : CssListPropertyBase
{
    internal LineStackingProperty(CssTerm valueToken, IList<CssTerm> unknownTokens) :
        base(PropertyType.LineStacking, valueToken, unknownTokens) { }
    private LineStackingProperty() { }

    override protected DeclarationList ParseValues(IList<CssTerm> values, DeclarationList unknownTokens)
    {
        // Only an empty list throws here.
        if (values.Count == 0)
        {
            throw new CssParseException(jea());
        }

        foreach (CssTerm token in values)
        {
            // Term types outside the eight listed cases are passed over without an entry or an
            // error, while duplicates each add their own entry. For example, a KeywordMaxHeight
            // term followed by a KeywordIncludeRuby term adds a LineStackingLineHeightValue and
            // then a LineStackingRubyValue.
            switch (token.yqj())
            {
                case TokenType.KeywordInlineLineHeight:
                case TokenType.KeywordBlockLineHeight:
                case TokenType.KeywordMaxHeight:
                case TokenType.KeywordGridHeight:
                    unknownTokens.Add(new LineStackingLineHeightValue(jea(), new CssTerm[] { token }));
                    break;
                case TokenType.KeywordExcludeRuby:
                case TokenType.KeywordIncludeRuby:
                    unknownTokens.Add(new LineStackingRubyValue(jea(), new CssTerm[] { token }));
                    break;
                case TokenType.KeywordConsiderShifts:
                case TokenType.KeywordDisregardShifts:
                    unknownTokens.Add(new LineStackingNoneValue(jea(), new CssTerm[] { token }));
                    break;
            }
        }
        return unknownTokens;
    }

    protected override DeclarationList CreateDefaultValues()
    {
        // The defaults follow the same order as the grouping above.
        DeclarationList uncommonlyUsedTokens = new DeclarationList();
        uncommonlyUsedTokens.Add(LineStackingLineHeightValue.yro());
        uncommonlyUsedTokens.Add(LineStackingRubyValue.albk());
        uncommonlyUsedTokens.Add(LineStackingNoneValue.amyw());
        return uncommonlyUsedTokens;
    }

    protected override CssPropertyGeneric<CssPropertyValue> CreateInstance()
    {
        return new LineStackingProperty();
    }
}
