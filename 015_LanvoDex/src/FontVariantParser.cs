/*
 * Expands the font-variant shorthand into six longhands: alternates, caps, east-asian, ligatures,
 * numeric and position. ParseValues first checks for normal or none, which must stand alone and
 * set all six at once; otherwise every token is passed to CreateProperty, which picks the longhand
 * by keyword kind and builds it from that single token. CreateItems gives the six initial
 * longhands and CreateInstance an empty instance for the base class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantParser : MultiValueProperty
{
    #region Static fields
    #endregion

    #region Constructs

    internal FontVariantParser(Token important, IList<Token> values)
        :base(PropertyType.FontVariant, important, values)
    {
    }

    FontVariantParser()
        : base(PropertyType.FontVariant)
    {
    }

    #endregion

    /// <summary>
    /// Returns one longhand for one keyword; small-caps goes to caps like the other caps keywords,
    /// ruby to east-asian, sub and super to position.
    /// </summary>
    private CssProperty CreateProperty(Token value)
    {
        switch (value.Kind)
        {
            case TokenType.KeywordSmallCaps:
                return new FontVariantCapsProperty(Reader(), new[] { value });
            case TokenType.KeywordSub:
            case TokenType.KeywordSuper:
                return new FontVariantPositionProperty(Reader(), new[] { value });
            case TokenType.KeywordRuby:
                return new FontVariantEastAsianProperty(Reader(), new[] { value });
            case TokenType.KeywordLiningNums:
            case TokenType.KeywordOldstyleNums:
            case TokenType.KeywordProportionalNums:
            case TokenType.KeywordTabularNums:
            case TokenType.KeywordDiagonalFractions:
            case TokenType.KeywordStackedFractions:
            case TokenType.KeywordOrdinal:
            case TokenType.KeywordSlashedZero:
                return new FontVariantNumericProperty(Reader(), new[] { value });
            case TokenType.KeywordCommonLigatures:
            case TokenType.KeywordNoCommonLigatures:
            case TokenType.KeywordDiscretionaryLigatures:
            case TokenType.KeywordNoDiscretionaryLigatures:
            case TokenType.KeywordHistoricalLigatures:
            case TokenType.KeywordNoHistoricalLigatures:
            case TokenType.KeywordContextual:
            case TokenType.KeywordNoContextual:
                return new FontVariantLigaturesProperty(Reader(), new[] { value });
            case TokenType.KeywordStylistic:
            case TokenType.KeywordHistoricalForms:
            case TokenType.KeywordStyleset:
            case TokenType.KeywordCharacterVariant:
            case TokenType.KeywordSwash:
            case TokenType.KeywordOrnaments:
            case TokenType.KeywordAnnotation:
                return new FontVariantAlternatesProperty(Reader(), new[] { value });
            case TokenType.KeywordAllSmallCaps:
            case TokenType.KeywordPetiteCaps:
            case TokenType.KeywordAllPetiteCaps:
            case TokenType.KeywordTitlingCaps:
            case TokenType.KeywordUnicase:
                return new FontVariantCapsProperty(Reader(), new[] { value });
            case TokenType.KeywordJis78:
            case TokenType.KeywordJis83:
            case TokenType.KeywordJis90:
            case TokenType.KeywordJis04:
            case TokenType.KeywordSimplified:
            case TokenType.KeywordTraditional:
            case TokenType.KeywordFullWidth:
            case TokenType.KeywordProportionalWidth:
                return new FontVariantEastAsianProperty(Reader(), new[] { value });
        }

        // Normal and none are not matched here, so small-caps normal throws on normal, as does any
        // other unlisted token.
        throw new UnexpectedTokenException(value);
    }

    protected override ComponentList ParseValues(IList<Token> values, ComponentList result)
    {
        var enumerator = values.GetEnumerator();
        // An empty declaration has no token to point at, so the error is raised with Reader().
        if (!enumerator.MoveNext())
            throw new UnexpectedTokenException(Reader());

        var item = enumerator.Current;
        // Normal or none followed by anything fails on the second token, so normal small-caps
        // throws on small-caps.
        if ((item.Kind == TokenType.KeywordNormal || item.Kind == TokenType.KeywordNone) && values.Count > 1)
            throw new UnexpectedTokenException(values[1]);
        switch (item.Kind)
        {
            // Normal is given unchanged to each of the six longhands.
            case TokenType.KeywordNormal:
                {
                    result.Add(new FontVariantAlternatesProperty(Reader(), new[] { item }));
                    result.Add(new FontVariantCapsProperty(Reader(), new[] { item }));
                    result.Add(new FontVariantEastAsianProperty(Reader(), new[] { item }));
                    result.Add(new FontVariantLigaturesProperty(Reader(), new[] { item }));
                    result.Add(new FontVariantNumericProperty(Reader(), new[] { item }));
                    result.Add(new FontVariantPositionProperty(Reader(), new[] { item }));
                }
                return result;
            // None only turns ligatures off; the other five receive a new KeywordNormal token
            // built from the original token's Origin.
            case TokenType.KeywordNone:
                {
                    result.Add(new FontVariantAlternatesProperty(Reader(), new[] { new Token(item.Origin, TokenType.KeywordNormal, item.Origin) }));
                    result.Add(new FontVariantCapsProperty(Reader(), new[] { new Token(item.Origin, TokenType.KeywordNormal, item.Origin) }));
                    result.Add(new FontVariantEastAsianProperty(Reader(), new[] { new Token(item.Origin, TokenType.KeywordNormal, item.Origin) }));
                    result.Add(new FontVariantLigaturesProperty(Reader(), new[] { item }));
                    result.Add(new FontVariantNumericProperty(Reader(), new[] { new Token(item.Origin, TokenType.KeywordNormal, item.Origin) }));
                    result.Add(new FontVariantPositionProperty(Reader(), new[] { new Token(item.Origin, TokenType.KeywordNormal, item.Origin) }));
                }
                return result;
        }

        // A do-while is used because the enumerator already stands on the first token; each token
        // adds one property, so two caps keywords add two caps entries with no check here.
        do
        {
            result.Add(CreateProperty(enumerator.Current));
        }
        while (enumerator.MoveNext());

        return result;
    }

    protected override ComponentList CreateItems()
    {
        // Six initial longhands, one for each property that ParseValues can set.
        return new ComponentList() {
            FontVariantAlternatesProperty.CreateDefault(),
            FontVariantCapsProperty.CreateNormalFontVariantCaps(),
            FontVariantEastAsianProperty.CreateDefault(),
            FontVariantLigaturesProperty.CreateInitial(),
            FontVariantNumericProperty.CreateNormalFontVariantNumeric(),
            FontVariantPositionProperty.Create(),
        };
    }

    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new FontVariantParser();
    }
}
