/*
 * Parses a shorthand value into separate border-image declarations, using each token's type and,
 * for numbers and lengths, its position in the token list. Keyword and URL tokens map straight to
 * one property each, while a numeric token's index picks which property it fills. GetDefaults
 * supplies five fallback declarations, and CreateEmpty returns a blank instance for the base
 * class.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Spire.License;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty2 : ListPropertyBase
{
    /// <summary>
    /// Parse attribute values.
    /// </summary>
    /// <param name="token">Property will be represented.</param>
    /// <param name="src">Source tokens for parsing.</param>
    internal BackgroundProperty2(TokenReader token, IList<TokenReader> src) : base(PropertyType.Background, token, src)
    {
        
    }
    
	private BackgroundProperty2()
    {
    }
    
    protected override DeclarationList Parse(IList<TokenReader> src, DeclarationList collection)
    {
        // Zero-based position of the current token in src. It advances for every token, matched or
        // not, so unrecognised tokens still shift the positions that later numeric tokens see.
        int index = 0;
        
        foreach (TokenReader token in src)
        {
            TokenType type = token.GetTokenType();
            
            // The keyword cases sit in this branch, so they can only match if their enum values
            // come after Url. Url itself and the numeric types are handled in the else branch.
            if (type > TokenType.Url)
            {
                switch (type)
                {
                case TokenType.KeywordRepeat:
                case TokenType.KeywordStretch:
                case TokenType.KeywordRound:
                case TokenType.KeywordSpace:
                {
                    collection.Add(new BorderImageRepeatProperty(GetToken(), new[] {token}));
                    break;
                }
                case TokenType.KeywordAuto:
                {
                    collection.Add(new BorderImageWidthProperty(GetToken(), new[] {token}));
                    break;
                }
                case TokenType.KeywordFill:
                {
                    collection.Add(new ColorValue(GetToken(), new[] {token}));
                    break;
                }
                }
            }
            else
            {
                switch (type)
                {
                case TokenType.Number:
                case TokenType.ValueEms:
                case TokenType.ValueExs:
                case TokenType.ValuePx:
                case TokenType.ValueCm:
                case TokenType.ValueMm:
                case TokenType.ValueIn:
                case TokenType.ValuePt:
                case TokenType.ValuePc:
                case TokenType.ValuePercent:
                {
                    // Position decides the target. For "url(a.png) 10px 20% 2", index 0 is the
                    // URL, 10px at index 1 becomes a ColorValue, 20% at index 2 a
                    // BorderImageWidthProperty, and 2 at index 3 a BorderImageOutsetProperty. A
                    // numeric token at index 0 or beyond 3 adds nothing.
                    switch (index)
                    {
                    case 1:
                    {
                        collection.Add(new ColorValue(GetToken(), new[] {token}));
                        break;
                    }
                    case 2:
                    {
                        collection.Add(new BorderImageWidthProperty(GetToken(), new[] {token}));
                        break;
                    }
                    case 3:
                    {
                        collection.Add(new BorderImageOutsetProperty(GetToken(), new[] {token}));
                        break;
                    }
                    }
                    break;
                }
                case TokenType.Url:
                case TokenType.KeywordNone:
                {
                    collection.Add(new BorderImageSourceProperty(GetToken(), new[] {token}));
                    break;
                }
                }
            }
            
            index++;
        }
        
        // Input with no recognised token, including an empty src, is rejected rather than yielding
        // an empty list.
        if (collection.GetCount() == 0)
        {
            throw new CssParseException(GetToken());
        }
        
        return collection;
    }
    
    protected override DeclarationList GetDefaults()
    {
        return new DeclarationList{BorderImageSourceProperty.CreateDefault()
        , ColorValue.CreateDefault()
        , BorderImageOutsetProperty.CreateDefault()
        , BorderImageWidthProperty.CreateDefault()
        , BorderImageRepeatProperty.Initial()};
    }
    
    protected override TypedProperty<CommaSeparatedList> CreateEmpty()
    {
        return new BackgroundProperty2();
    }
}
