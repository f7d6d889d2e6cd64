/*
 * Parses a shorthand declaration into a list of component properties, each built from one token
 * under the shorthand's own name token. ParseLayers walks the tokens once and picks the component
 * by token type; for numeric tokens it also uses the token's index in the list.
 * CreateDefaultLayers gives one default of each of the five component kinds.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundProperty : ShorthandProperty {
    internal BackgroundProperty(TokenReader nameToken, IList<TokenReader> tokens) : base(PropertyType.Background, nameToken, tokens) {
    }
    private BackgroundProperty() {
    }
    protected override PropertyList ParseLayers(IList<TokenReader> tokens, PropertyList properties) {
        // Index of the current token in the whole list. It advances for every token, including
        // ones that match no case, so commas or unknown tokens shift the later numeric slots.
        int position = 0;
        foreach (TokenReader token in tokens) {
            TokenType type = token.GetTokenType();
            switch (type) {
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
                // Only indexes 1, 2 and 3 take a numeric token, so a number first in the list or
                // after the fourth place is dropped. For example, with tokens url, 10px, 2px the
                // 10px at index 1 becomes an ImageComponent and the 2px at index 2 a
                // BorderImageWidthProperty.
                if (position == 1) {
                    properties.Add(new ImageComponent(GetNameToken(), new TokenReader[] { token }));
                }
                else if (position == 2) {
                    properties.Add(new BorderImageWidthProperty(GetNameToken(), new TokenReader[] { token }));
                }
                else if (position == 3) {
                    properties.Add(new BorderImageOutsetProperty(GetNameToken(), new TokenReader[] { token }));
                }
                break;
            case TokenType.Url:
            case TokenType.KeywordNone:
                properties.Add(new BorderImageSourceProperty(GetNameToken(), new TokenReader[] { token }));
                break;
            case TokenType.KeywordAuto:
                properties.Add(new BorderImageWidthProperty(GetNameToken(), new TokenReader[] { token }));
                break;
            case TokenType.KeywordFill:
                properties.Add(new ImageComponent(GetNameToken(), new TokenReader[] { token }));
                break;
            case TokenType.KeywordRepeat:
            case TokenType.KeywordStretch:
            case TokenType.KeywordRound:
            case TokenType.KeywordSpace:
                properties.Add(new BorderImageRepeatProperty(GetNameToken(), new TokenReader[] { token }));
                break;
            }
            position++;
        }
        // Tokens that match no case add nothing, so an empty list, or one made only of such
        // tokens, ends in a CssParseException naming the shorthand.
        if (properties.GetCount() != 0) {
            return properties;
        }
        throw new CssParseException(GetNameToken());
    }
    protected override PropertyList CreateDefaultLayers() {
        return new PropertyList {
            BorderImageSourceProperty.Default(),
            ImageComponent.CreateInitial(),
            BorderImageOutsetProperty.CreateInitial(),
            BorderImageWidthProperty.CreateDefault(),
            BorderImageRepeatProperty.CreateInitial()};
    }
    protected override TypedStyleProperty<DeclarationListText> CreateInstance() {
        return new BackgroundProperty();
    }
}
