/*
 * Splits a border right shorthand into its width, style and color parts. BuildStyleList walks the
 * token groups returned by ahh.ᜀ and sorts each group by the type of its first token. It adds one
 * typed property per group to the list it was given and returns that same list. CreateDefaultList
 * supplies the width, color and style defaults, and CreateHandler gives the base class a fresh
 * instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderRightProperty : ShorthandProperty
{
    internal BorderRightProperty(TokenReader token, IList<TokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderRight, token, values)
    {
    }


    private BorderRightProperty()
    {
    }


    protected override PropertyList BuildStyleList(IList<TokenReader> values, PropertyList properties)
    {
        IList<TokenReader> list = null;
        TokenReader first = null;
        TokenType tokenType = default(TokenType);

        // Each group is classified only by its first token, so any later tokens in the group go to
        // that part's constructor without being checked here. Nothing stops two groups of the same
        // kind, and each one is added.
        foreach (var group in ahh.ᜀ(values))
        {
            list = group;
            first = list[0];
            tokenType = first.ᜅ();
            switch (tokenType)
            {
                // The width keywords thick, thin and medium, and the listed length unit tokens,
                // become the width part.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordThick:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordThin:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMedium:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc:
                    {
                        properties.Add(new RightWidthValue(ᜊ(), list));
                        break;
                    }
                // Border style keywords, none and hidden among them, become the style part.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHidden:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGroove:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRidge:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInset:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOutset:
                    {
                        properties.Add(new BorderRightDeclaration(ᜊ(), list));
                        break;
                    }
                // Tokens typed Hexcolor or Ident become the color part; keywords that have their
                // own token types were already caught by the cases above.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                    {
                        properties.Add(new BorderRightColorProperty(ᜊ(), list));
                        break;
                    }
                default:
                    {
                        // Any other leading token type fails at that token, so one bad group
                        // rejects the whole shorthand.
                        throw new CssParseException(first);
                    }
            }
        }

        return properties;
    }


    protected override PropertyList CreateDefaultList()
    {
        // Defaults are listed as width, color, style, while BuildStyleList adds parts in the order
        // their groups appear in the source.
        PropertyList defaults = new PropertyList
        {
            RightWidthValue.ᜁ(),
            BorderRightColorProperty.ᜁ(),
            BorderRightDeclaration.ᜁ()
        };
        return defaults;
    }


    protected override TypedStyleProperty<DeclarationListText> CreateHandler()
    {
        return new BorderRightProperty();
    }
}
