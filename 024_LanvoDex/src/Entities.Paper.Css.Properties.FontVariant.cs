/*
 * Expands a font-variant value into six sub-property items: alternates, caps, ruby, ligatures,
 * numeric and position. A leading "normal" or "none" keyword fills all six at once. Otherwise each
 * token is routed by CreateSubProperty to the one sub-property its token type belongs to.
 * GetDefaultValues lists the six initial items in the same order the keyword branches add them.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents font-variant property.
/// </summary>
internal class FontVariantProperty : MultiValueProperty
{
    internal FontVariantProperty(CssTerm term, IList<CssTerm> specificityStack)
        : base(PropertyType.FontVariant, term, specificityStack)
    {
    }

    private FontVariantProperty()
    {
    }

    /// <summary>
    /// The enumerator is advanced once before the branches, so the first term is inspected for the
    /// keyword cases and then reused as the first element of the general loop.
    /// </summary>
    protected override AnimationItemList ConvertToSubProperties(IList<CssTerm> a_values, AnimationItemList parent)
    {
        var enumerator = a_values.GetEnumerator();
        // An empty value has no term to blame, so the error uses the property's own context.
        if (!enumerator.MoveNext())
        {
            throw new CssParseException(MainContext);
        }

        var list = enumerator.Current;
        // The same "normal" term is shared by all six sub-property items.
        if (list.TokenType == TokenType.KeywordNormal)
        {
            parent.Add(new FontVariantAlternates(MainContext, new CssTerm[] { list }));
            parent.Add(new FontVariantCaps(MainContext, new CssTerm[] { list }));
            parent.Add(new FontVariantRuby(MainContext, new CssTerm[] { list }));
            parent.Add(new FontVariantLigatures(MainContext, new CssTerm[] { list }));
            parent.Add(new FontVariantNumeric(MainContext, new CssTerm[] { list }));
            parent.Add(new FontVariantPosition(MainContext, new CssTerm[] { list }));
            return parent;
        }

        // Only ligatures receive the original "none" term. The other five each get a freshly built
        // "normal" term that keeps the original Value text but uses the default context.
        if (list.TokenType == TokenType.KeywordNone)
        {
            parent.Add(new FontVariantAlternates(MainContext, new CssTerm[] { new CssTerm(Environment.DefaultContext, TokenType.KeywordNormal, list.Value) }));
            parent.Add(new FontVariantCaps(MainContext, new CssTerm[] { new CssTerm(Environment.DefaultContext, TokenType.KeywordNormal, list.Value) }));
            parent.Add(new FontVariantRuby(MainContext, new CssTerm[] { new CssTerm(Environment.DefaultContext, TokenType.KeywordNormal, list.Value) }));
            parent.Add(new FontVariantLigatures(MainContext, new CssTerm[] { list }));
            parent.Add(new FontVariantNumeric(MainContext, new CssTerm[] { new CssTerm(Environment.DefaultContext, TokenType.KeywordNormal, list.Value) }));
            parent.Add(new FontVariantPosition(MainContext, new CssTerm[] { new CssTerm(Environment.DefaultContext, TokenType.KeywordNormal, list.Value) }));
            return parent;
        }

        // This is a do-while loop because Current already holds the first term. Each term adds one
        // item, and repeats are not merged, so "small-caps ordinal" adds a caps item and then a
        // numeric item. If "normal" or "none" appears after the first position, it reaches
        // CreateSubProperty and throws, because neither is listed there.
        do
        {
            parent.Add(CreateSubProperty(enumerator.Current));
        }
        while (enumerator.MoveNext());

        return parent;
    }


    /// <summary>
    /// Maps a single keyword term to the sub-property that owns it, wrapping the term in a
    /// one-element array. Any token type not listed throws, including normal and none.
    /// </summary>
    private AnimationItem CreateSubProperty(CssTerm a_term)
    {
        switch (a_term.TokenType)
        {
            // The ruby keyword shares the ruby sub-property with the East Asian width and variant
            // keywords further below.
            case TokenType.KeywordRuby:
                return new FontVariantRuby(MainContext, new[] { a_term });
            case TokenType.KeywordStylistic:
            case TokenType.KeywordHistoricalForms:
            case TokenType.KeywordStyleset:
            case TokenType.KeywordCharacterVariant:
            case TokenType.KeywordSwash:
            case TokenType.KeywordOrnaments:
            case TokenType.KeywordAnnotation:
                return new FontVariantAlternates(MainContext, new[] { a_term });
            case TokenType.KeywordSmallCaps:
            case TokenType.KeywordAllSmallCaps:
            case TokenType.KeywordPetiteCaps:
            case TokenType.KeywordAllPetiteCaps:
            case TokenType.KeywordUnicase:
            case TokenType.KeywordTitlingCaps:
                return new FontVariantCaps(MainContext, new[] { a_term });
            case TokenType.KeywordJis78:
            case TokenType.KeywordJis83:
            case TokenType.KeywordJis90:
            case TokenType.KeywordJis04:
            case TokenType.KeywordSimplified:
            case TokenType.KeywordTraditional:
            case TokenType.KeywordFullWidth:
            case TokenType.KeywordProportionalWidth:
                return new FontVariantRuby(MainContext, new[] { a_term });
            case TokenType.KeywordCommonLigatures:
            case TokenType.KeywordNoCommonLigatures:
            case TokenType.KeywordDiscretionaryLigatures:
            case TokenType.KeywordNoDiscretionaryLigatures:
            case TokenType.KeywordHistoricalLigatures:
            case TokenType.KeywordNoHistoricalLigatures:
            case TokenType.KeywordContextual:
            case TokenType.KeywordNoContextual:
                return new FontVariantLigatures(MainContext, new[] { a_term });
            case TokenType.KeywordLiningNums:
            case TokenType.KeywordOldstyleNums:
            case TokenType.KeywordProportionalNums:
            case TokenType.KeywordTabularNums:
            case TokenType.KeywordDiagonalFractions:
            case TokenType.KeywordStackedFractions:
            case TokenType.KeywordOrdinal:
            case TokenType.KeywordSlashedZero:
                return new FontVariantNumeric(MainContext, new[] { a_term });
            case TokenType.KeywordSub:
            case TokenType.KeywordSuper:
                return new FontVariantPosition(MainContext, new[] { a_term });
            default:
                throw new CssParseException(a_term);
        }
    }

    /// <summary>
    /// Defaults are listed in the same six-way order used by the normal and none branches.
    /// </summary>
    protected override AnimationItemList GetDefaultValues()
    {
        return new AnimationItemList() { FontVariantAlternates.Initial, FontVariantCaps.Initial, FontVariantRuby.Initial, FontVariantLigatures.Initial, FontVariantNumeric.Initial, FontVariantPosition.Initial };
    }

    protected override CssPropertyBase<AnimationValue> CreateEmptyTypedProperty()
    {
        return new FontVariantProperty();
    }
}
