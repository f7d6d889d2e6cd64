/*
 * Expands the font-variant shorthand into its six longhand resolvers: stylistic, caps, east-asian,
 * ligatures, numeric and position. ParseValues first handles a lone normal or none, either of
 * which fills all six at once. Otherwise it maps each token on its own, through ResolveKeyword, to
 * the single longhand its keyword belongs to. CreateDefaultValues gives the six defaults in the
 * same order as the normal branch, and CreateInstance returns an instance made by the private
 * constructor.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// This class represents the <code>font-variant</code> resolver:
/// <pre>
/// normal | none | [ $FontVariantStylistic || $FontVariantCaps || $FontVariantEastAsian || $FontVariantLigatures || $FontVariantNumeric || $FontVariantPosition ]+
/// </pre>
/// </summary>
internal class FontVariantParser : RuleBlock
{
    /// <summary>
    /// Initialization a new instance of the font-variant property resolver. 
    /// </summary> 
    /// <param name="term">The value of the term shorthand represents.</param>
    /// <param name="termList">List of terms shorthand represents.</param>
    internal FontVariantParser(CssToken term, IList<CssToken> termList) : base(PropertyType.FontVariant, term, termList) { }

    private FontVariantParser() { }

    /// <summary>
    /// Resolves the terms into the long-hand values.
    /// </summary>
    /// <param name="terms">The list of terms.</param>
    /// <param name="result">The list the resolved values are added to.</param>
    /// <returns></returns>
    protected override ValueList ParseValues(IList<CssToken> terms, ValueList result)
    {
        // An empty declaration is rejected, and the error is tied to jrx() because there is no
        // term to point at.
        if (terms.Count == 0)
        {
            throw new ParseException2(jrx());
        }

        #region Support all keywords are the normal or none

        CssToken item = terms[0];
        // normal and none are only valid alone, so normal small-caps fails and the error points at
        // the second term. When a keyword such as small-caps comes first, this check is skipped.
        if ((item.zcw() == TokenType.KeywordNormal || item.zcw() == TokenType.KeywordNone) && terms.Count > 1)
        {
            throw new ParseException2(terms[1]);
        }
        switch(item.zcw())
        {
            case TokenType.KeywordNormal:
                {
                    // For normal, each of the six longhands receives the same normal token
                    // unchanged.
                    result.Add(new StylisticFeatureParser(jrx(), new CssToken[] { item }));
                    result.Add(new SmallCapsParser(jrx(), new CssToken[] { item }));
                    result.Add(new FontVariantEastAsianProperty(jrx(), new CssToken[] { item }));
                    result.Add(new LigatureParser(jrx(), new CssToken[] { item }));
                    result.Add(new NumericVariantParser(jrx(), new CssToken[] { item }));
                    result.Add(new ScriptPositionParser(jrx(), new CssToken[] { item }));
                    return result;
                }
            case TokenType.KeywordNone:
                {
                    // This follows the CSS rule that font-variant: none sets ligatures to none and
                    // every other longhand to normal. Five longhands get a newly built
                    // KeywordNormal token that carries the original token's zcx() value, while the
                    // ligature resolver gets the none token itself.
                    result.Add(new StylisticFeatureParser(jrx(), new CssToken[] { new CssToken(PdfNamedAction.b("", 12), TokenType.KeywordNormal, item.zcx()) }));
                    result.Add(new SmallCapsParser(jrx(), new CssToken[] { new CssToken(PdfNamedAction.b("", 12), TokenType.KeywordNormal, item.zcx()) }));
                    result.Add(new FontVariantEastAsianProperty(jrx(), new CssToken[] { new CssToken(PdfNamedAction.b("", 12), TokenType.KeywordNormal, item.zcx()) }));
                    result.Add(new LigatureParser(jrx(), new CssToken[] { item }));
                    result.Add(new NumericVariantParser(jrx(), new CssToken[] { new CssToken(PdfNamedAction.b("", 12), TokenType.KeywordNormal, item.zcx()) }));
                    result.Add(new ScriptPositionParser(jrx(), new CssToken[] { new CssToken(PdfNamedAction.b("", 12), TokenType.KeywordNormal, item.zcx()) }));
                    return result;
                }
        }

        #endregion

       #region Process other combination except normal and none
        // Each term is resolved on its own and nothing checks for repeats, so small-caps
        // all-small-caps yields two caps entries. A later normal or none, as in small-caps normal,
        // reaches ResolveKeyword and throws there.
        foreach(var term in terms)
        {
            result.Add(ResolveKeyword(term));
        }
        #endregion

        return result;
    }

    /// <summary>
    /// Maps one keyword token to a new longhand resolver that holds only that token. Each keyword
    /// belongs to exactly one longhand group. Any token outside these lists, normal and none
    /// included, throws ParseException2 carrying that token.
    /// </summary>
    private CssTerm ResolveKeyword(CssToken keyTerm)
    {
        switch(keyTerm.zcw())
        {
            case TokenType.KeywordStylistic:
            case TokenType.KeywordHistoricalForms:
            case TokenType.KeywordStyleset:
            case TokenType.KeywordCharacterVariant:
            case TokenType.KeywordSwash:
            case TokenType.KeywordOrnaments:
            case TokenType.KeywordAnnotation:
                return new StylisticFeatureParser(jrx(), new CssToken[] { keyTerm });
            case TokenType.KeywordSmallCaps:
            case TokenType.KeywordAllSmallCaps:
            case TokenType.KeywordPetiteCaps:
            case TokenType.KeywordAllPetiteCaps:
            case TokenType.KeywordTitlingCaps:
            case TokenType.KeywordUnicase:
                return new SmallCapsParser(jrx(), new CssToken[] { keyTerm });
            case TokenType.KeywordJis78:
            case TokenType.KeywordJis83:
            case TokenType.KeywordJis90:
            case TokenType.KeywordJis04:
            case TokenType.KeywordSimplified:
            case TokenType.KeywordTraditional:
            case TokenType.KeywordFullWidth:
            case TokenType.KeywordProportionalWidth:
            case TokenType.KeywordRuby:
                return new FontVariantEastAsianProperty(jrx(), new CssToken[] { keyTerm });
            case TokenType.KeywordCommonLigatures:
            case TokenType.KeywordNoCommonLigatures:
            case TokenType.KeywordDiscretionaryLigatures:
            case TokenType.KeywordNoDiscretionaryLigatures:
            case TokenType.KeywordHistoricalLigatures:
            case TokenType.KeywordNoHistoricalLigatures:
            case TokenType.KeywordContextual:
            case TokenType.KeywordNoContextual:
                return new LigatureParser(jrx(), new CssToken[] { keyTerm });
            case TokenType.KeywordLiningNums:
            case TokenType.KeywordOldstyleNums:
            case TokenType.KeywordProportionalNums:
            case TokenType.KeywordTabularNums:
            case TokenType.KeywordDiagonalFractions:
            case TokenType.KeywordStackedFractions:
            case TokenType.KeywordOrdinal:
            case TokenType.KeywordSlashedZero:
                return new NumericVariantParser(jrx(), new CssToken[] { keyTerm });
            // Only sub and super map to the position longhand.
            case TokenType.KeywordSub:
            case TokenType.KeywordSuper:
                return new ScriptPositionParser(jrx(), new CssToken[] { keyTerm });
            default:
                break;
        }

        throw new ParseException2(keyTerm);
    }

    protected override ValueList CreateDefaultValues()
    {
        ValueList list = new ValueList();
        // Defaults follow the same six-longhand order as the normal and none branches: stylistic,
        // caps, east-asian, ligatures, numeric and position.
        list.Add(StylisticFeatureParser.anld());
        list.Add(SmallCapsParser.zee());
        list.Add(FontVariantEastAsianProperty.CreateNormal());
        list.Add(LigatureParser.abkx());
        list.Add(NumericVariantParser.zed());
        list.Add(ScriptPositionParser.mgh());
        return list;
    }

    protected override PropertyBase<CssValue> CreateInstance()
    {
        return new FontVariantParser();
    }
}
