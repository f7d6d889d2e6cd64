/*
 * Expands a shorthand value into separate declarations, one per token or token pair. Identifiers
 * and colors become TextEmphasisColorProperty entries, a position keyword together with the token
 * after it becomes a PositionPairValue, and strings and shape or fill keywords become
 * TextEmphasisStyleProperty entries. CreateDefaultValues gives one entry of each kind, and the
 * parameterless override returns an empty instance from the private constructor.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class BackgroundParser : ShorthandPropertyBase
{
    internal BackgroundParser(ComponentValue2 originalToken, IList<ComponentValue2> tokens) : base(PropertyType.Background, originalToken, tokens)
    {
    }

    private BackgroundParser()
    {
    }

    /// <summary>
    /// Walks the tokens once, left to right, appending to the given list and returning that same
    /// list. Repeats are not merged, so two color tokens add two color entries. An empty list, or
    /// any token outside the three groups below, throws CssParseException.
    /// </summary>
    protected override DeclarationList __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values, DeclarationList declarations)
    {
        if (values.Count == 0)
        {
            throw new CssParseException(ilz());
        }
        for (int i = 0; i < values.Count; i++)
        {
            ComponentValue2 value = values[i];
            switch (value.wit())
            {
                // Ident tokens go to the color entry here, not to the style entry.
                case TokenType.Ident:
                case TokenType.Color:
                case TokenType.Hexcolor:
                    declarations.Add(new TextEmphasisColorProperty(ilz(), new ComponentValue2[] { value }));
                    break;
                case TokenType.KeywordLeft:
                case TokenType.KeywordRight:
                case TokenType.KeywordBelow:
                case TokenType.KeywordAbove:
                    // A position keyword always consumes the token that follows it as its partner,
                    // and the loop index skips that token. As the last token it is rejected.
                    if (i + 1 >= values.Count)
                    {
                        throw new CssParseException(value);
                    }
                    declarations.Add(new PositionPairValue(ilz(), new ComponentValue2[] { value, values[++i] }));
                    break;
                case TokenType.String:
                case TokenType.KeywordNone:
                case TokenType.KeywordDot:
                case TokenType.KeywordCircle:
                case TokenType.KeywordDoubleCircle:
                case TokenType.KeywordFilled:
                case TokenType.KeywordOpen:
                case TokenType.KeywordSesame:
                case TokenType.KeywordTriangle:
                    declarations.Add(new TextEmphasisStyleProperty(ilz(), new ComponentValue2[] { value }));
                    break;
                default:
                    throw new CssParseException(value);
            }
        }
        return declarations;
    }

    /// <summary>
    /// One entry per group, in the same color, position, style order that the switch uses.
    /// </summary>
    protected override DeclarationList CreateDefaultValues()
    {
        DeclarationList defaults = new DeclarationList();
        defaults.Add(TextEmphasisColorProperty.CreateEmpty());
        defaults.Add(PositionPairValue.uon());
        defaults.Add(TextEmphasisStyleProperty.CreateDefault());
        return defaults;
    }

    protected override CssProperty<BorderWidthValue2> __n5feceb66ffc86f38d952786c()
    {
        return new BackgroundParser();
    }
}
