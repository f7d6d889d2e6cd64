/*
 * Converts FontVariantAlternates values to and from CSS keyword text and parser tokens. Serialize
 * maps each enum member to a keyword string from PdfNamedAction.DecryptString. The string TryParse
 * lower-cases its input and looks it up in a static table of eight keywords, built on first use.
 * The token TryParse switches on the token type instead and never touches that table.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Serializer for font-variant-alternates values.
/// </summary>
internal class FontVariantAlternatesSerializer : CssValueSerializer<FontVariantAlternates>
{
    /// <summary>
    /// Keyword-to-value table shared by every instance. It stays null until the first string parse
    /// builds it, and is reused afterwards.
    /// </summary>
    private static Dictionary<string, FontVariantAlternates> keywords;

    public override string Serialize(FontVariantAlternates value)
    {
        switch (value)
        {
            case FontVariantAlternates.Normal:
                return PdfNamedAction.DecryptString("", 17);
            case FontVariantAlternates.Annotation:
                return PdfNamedAction.DecryptString("", 17);
            case FontVariantAlternates.CharacterVariant:
                return PdfNamedAction.DecryptString("", 17);
            case FontVariantAlternates.HistoricalForms:
                return PdfNamedAction.DecryptString("", 17);
            case FontVariantAlternates.Ornaments:
                return PdfNamedAction.DecryptString("", 17);
            case FontVariantAlternates.Stylistic:
                return PdfNamedAction.DecryptString("", 17);
            case FontVariantAlternates.Swash:
                return PdfNamedAction.DecryptString("", 17);
            case FontVariantAlternates.Styleset:
                return PdfNamedAction.DecryptString("", 17);
            // Reached only for values outside the eight named members, such as an integer cast to
            // the enum type.
            default:
                throw new ArgumentException(PdfNamedAction.DecryptString("", 17));
        }
    }

    public override bool TryParse(string text, out FontVariantAlternates value)
    {
        // Lookup uses the lower-cased input, so only lower-case table keys can ever match. A null
        // text throws NullReferenceException here.
        string keyword = text.ToLower();
        if (keywords == null)
        {
            Dictionary<string, FontVariantAlternates> table = new Dictionary<string, FontVariantAlternates>(8);
            // Dictionary.Add throws ArgumentException on a duplicate key, so each of the eight
            // keywords must be distinct for the table to build.
            table.Add(PdfNamedAction.DecryptString("", 19), FontVariantAlternates.Normal);
            table.Add(PdfNamedAction.DecryptString("", 19), FontVariantAlternates.Stylistic);
            table.Add(PdfNamedAction.DecryptString("", 19), FontVariantAlternates.HistoricalForms);
            table.Add(PdfNamedAction.DecryptString("", 19), FontVariantAlternates.Styleset);
            table.Add(PdfNamedAction.DecryptString("", 19), FontVariantAlternates.CharacterVariant);
            table.Add(PdfNamedAction.DecryptString("", 19), FontVariantAlternates.Swash);
            table.Add(PdfNamedAction.DecryptString("", 19), FontVariantAlternates.Ornaments);
            table.Add(PdfNamedAction.DecryptString("", 19), FontVariantAlternates.Annotation);
            keywords = table;
        }
        if (keywords.TryGetValue(keyword, out value))
        {
            return true;
        }
        // An unknown keyword throws instead of returning false, so this overload returns false on
        // no path. Callers that need a soft failure must catch ArgumentException.
        throw new ArgumentException(PdfNamedAction.DecryptString("", 19));
    }

    public override bool TryParse(CssToken token, out FontVariantAlternates value)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordNormal:
                value = FontVariantAlternates.Normal;
                return true;
            case TokenType.KeywordHistoricalForms:
                value = FontVariantAlternates.HistoricalForms;
                return true;
            case TokenType.KeywordSwash:
                value = FontVariantAlternates.Swash;
                return true;
            case TokenType.KeywordStyleset:
                value = FontVariantAlternates.Styleset;
                return true;
            case TokenType.KeywordStylistic:
                value = FontVariantAlternates.Stylistic;
                return true;
            case TokenType.KeywordAnnotation:
                value = FontVariantAlternates.Annotation;
                return true;
            case TokenType.KeywordCharacterVariant:
                value = FontVariantAlternates.CharacterVariant;
                return true;
            case TokenType.KeywordOrnaments:
                value = FontVariantAlternates.Ornaments;
                return true;
            // Any other token type returns false. Normal is assigned only because an out parameter
            // must be set before returning.
            default:
                value = FontVariantAlternates.Normal;
                return false;
        }
    }
}
