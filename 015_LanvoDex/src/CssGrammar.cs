/*
 * Tells a TokenReader which token types to accept for a given parsing context. ParseByUse picks a
 * fixed list for each Use value; every branch except Rules turns strict mode on before resetting
 * the reader and registering its list, while Rules registers first and then turns strict mode off.
 * ParseCachedTokens builds one pattern list per PropertyType on first use and keeps it in a static
 * dictionary. ExpectAndReset calls Reset before registering, ExpectSequence registers without it,
 * and every pattern comes from TokenPattern.GetOrCreate.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal static class CssGrammar
{
    /// <summary>
    /// Pattern lists keyed by PropertyType; an entry is built once and never replaced, so a later
    /// definition with the same PropertyType but different TokenTypes gets the first list.
    /// </summary>
    private static Dictionary<PropertyType, IList<TokenPattern>> cache;

    static CssGrammar()
    {
        cache = new Dictionary<PropertyType, IList<TokenPattern>>();
    }

    public static TokenReader ParseByUse(TokenReader reader, Use use)
    {
        // Each case sets strictness and the accepted tokens in a fixed order; a Use value with no
        // case leaves the reader untouched and still returns it.
        switch (use)
        {
            case Use.Rules:
                ParseRules(reader);
                break;
            case Use.Properties:
                reader.SetStrict(true);
                ExpectAndReset(reader, new TokenType[] { TokenType.Ident, TokenType.RigthCurlyBracket, TokenType.Comma, TokenType.Colon, TokenType.Semicolon, TokenType.Comment, TokenType.S });
                break;
            case Use.AttributeSelector:
                ParseAttributeSelector(reader);
                break;
            case Use.PageRules:
                reader.SetStrict(true);
                ExpectAndReset(reader, new TokenType[] { TokenType.Page, TokenType.PageRuleFirst, TokenType.PageRuleLeft, TokenType.PageRuleRight, TokenType.LeftCurlyBracket, TokenType.S });
                break;
            case Use.MediaRules:
                reader.SetStrict(true);
                ExpectAndReset(reader, new TokenType[] { TokenType.Media, TokenType.Colon, TokenType.KeywordAll, TokenType.KeywordBraille, TokenType.KeywordEmbossed, TokenType.KeywordHandheld, TokenType.KeywordPrint, TokenType.KeywordProjection, TokenType.KeywordScreen, TokenType.KeywordSpeech, TokenType.KeywordTty, TokenType.KeywordTv, TokenType.Comma, TokenType.LeftCurlyBracket, TokenType.And, TokenType.Not, TokenType.Only, TokenType.LeftRoundBracket, TokenType.RigthRoundBracket, TokenType.Ident, TokenType.ValueEms, TokenType.ValueExs, TokenType.ValuePx, TokenType.ValueCm, TokenType.ValueMm, TokenType.ValueIn, TokenType.ValuePt, TokenType.ValuePc, TokenType.ValueDpi, TokenType.ValueDpcm, TokenType.AspectRatio, TokenType.Number, TokenType.S });
                break;
            case Use.KeyframesRules:
                reader.SetStrict(true);
                ExpectAndReset(reader, new TokenType[] { TokenType.Ident, TokenType.LeftCurlyBracket, TokenType.KeywordFrom, TokenType.KeywordTo, TokenType.ValuePercent, TokenType.Comment, TokenType.S });
                break;
            case Use.CounterStyleRule:
                reader.SetStrict(true);
                ExpectAndReset(reader, new TokenType[] { TokenType.Ident, TokenType.String, TokenType.Number, TokenType.LeftCurlyBracket, TokenType.RigthCurlyBracket, TokenType.Comment, TokenType.Colon, TokenType.Semicolon, TokenType.Comma, TokenType.S });
                break;
        }
        // The same reader instance comes back, so calls can be chained.
        return reader;
    }

    /// <summary>
    /// Reuses or builds the pattern list for definition.PropertyType, then resets the reader, makes
    /// it non-strict and hands it the whole list in one Expect call, unlike ExpectSequence, which
    /// calls Expect once per type.
    /// </summary>
    public static TokenReader ParseCachedTokens(TokenReader reader, CssPropertyDefinition definition)
    {
        if (!cache.ContainsKey(definition.PropertyType))
        {
            IList<TokenPattern> patterns = new List<TokenPattern>();
            foreach (TokenType type in definition.TokenTypes)
            {
                patterns.Add(TokenPattern.GetOrCreate(type));
            }
            // The shared punctuation, comment and whitespace patterns follow the property's own
            // types, so a property with two token types yields a list of eight patterns.
            patterns.Add(TokenPattern.GetOrCreate(TokenType.RigthCurlyBracket));
            patterns.Add(TokenPattern.GetOrCreate(TokenType.Comma));
            patterns.Add(TokenPattern.GetOrCreate(TokenType.Colon));
            patterns.Add(TokenPattern.GetOrCreate(TokenType.Semicolon));
            patterns.Add(TokenPattern.GetOrCreate(TokenType.Comment));
            patterns.Add(TokenPattern.GetOrCreate(TokenType.S));
            cache.Add(definition.PropertyType, patterns);
        }

        reader.Reset();
        reader.SetStrict(false);
        reader.Expect(cache[definition.PropertyType]);
        return reader;
    }

    /// <summary>
    /// Calls Reset on the reader before registering the types, whereas ExpectSequence registers
    /// onto the reader as it stands.
    /// </summary>
    public static void ExpectAndReset(TokenReader reader, params TokenType[] types)
    {
        reader.Reset();
        ExpectSequence(reader, types);
    }

    /// <summary>
    /// Registers one GetOrCreate pattern per type, in the given order; an empty array registers
    /// nothing.
    /// </summary>
    public static void ExpectSequence(TokenReader reader, params TokenType[] types)
    {
        foreach (TokenType type in types)
        {
            reader.Expect(TokenPattern.GetOrCreate(type));
        }
    }

    private static void ParseAttributeSelector(TokenReader reader)
    {
        reader.SetStrict(true);
        ExpectAndReset(reader, new TokenType[] { TokenType.Ident, TokenType.RigthSquareBracket, TokenType.Equal, TokenType.InList, TokenType.Hyphenated, TokenType.BeginsWith, TokenType.EndsWith, TokenType.Contains, TokenType.String, TokenType.Ampersand, TokenType.VerticalLine, TokenType.GreaterThanSign, TokenType.LessThanSign, TokenType.Tilde, TokenType.S });
    }

    private static void ParseRules(TokenReader reader)
    {
        // Strict mode is switched off after the list is registered, the reverse of the order used
        // by the other branches.
        ExpectAndReset(reader, new TokenType[] { TokenType.Attribute, TokenType.Class, TokenType.Id, TokenType.Comma, TokenType.Function, TokenType.LeftCurlyBracket, TokenType.RigthRoundBracket, TokenType.Plus, TokenType.GreaterThanSign, TokenType.Tilde, TokenType.Cdo, TokenType.Cdc, TokenType.Comment, TokenType.BadComment, TokenType.S, TokenType.Universal, TokenType.Type, TokenType.Pseudo, TokenType.Page, TokenType.Media, TokenType.Import, TokenType.Namespace, TokenType.Charset, TokenType.Keyframes, TokenType.CounterStyle, TokenType.FontFaceRule });
        reader.SetStrict(false);
    }

    public static void ParseMarginBoxes(TokenReader reader)
    {
        // No Reset here, so the margin-box symbols are added to whatever the reader already
        // expects.
        ExpectSequence(reader, new TokenType[] { TokenType.TopLeftCornerSym, TokenType.TopLeftSym, TokenType.TopCenterSym, TokenType.TopRightSym, TokenType.TopRightCornerSym, TokenType.BottomLeftCornerSym, TokenType.BottomLeftSym, TokenType.BottomCenterSym, TokenType.BottomRightSym, TokenType.BottomRightCornerSym, TokenType.LeftTopSym, TokenType.LeftMiddleSym, TokenType.LeftBottomSym, TokenType.RightTopSym, TokenType.RightMiddleSym, TokenType.RightBottomSym });
    }

    /// <summary>
    /// Explicit values 0 to 6 pick the branch in ParseByUse.
    /// </summary>
    internal enum Use : int
    {
        Rules = 0,
        Properties = 1,
        AttributeSelector = 2,
        PageRules = 3,
        MediaRules = 4,
        KeyframesRules = 5,
        CounterStyleRule = 6,
    }
}
