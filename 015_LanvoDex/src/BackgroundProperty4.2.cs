/*
 * Parses the background shorthand in one pass over its tokens, sorting each token by type into a
 * longhand declaration: color, position, repeat, image or attachment. Each token, or pair of
 * tokens for a position, is added to the supplied DeclarationList. An important marker directly
 * after a value flags that longhand and is skipped. An unrecognised token, or a pass that ends
 * with nothing declared, raises CssUnexpectedTokenException, and CreateDefaults supplies initial
 * values for all five longhands.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty4 : CompositeProperty
{
    #region Constructor

    internal BackgroundProperty4(CssToken owner, IList<CssToken> tokens):base(PropertyType.Background,owner,tokens)
        {
        }

    private BackgroundProperty4()
        {}

    #endregion

    /// <summary>
    /// The loop index is also advanced inside the switch whenever a second position token or an
    /// important marker is consumed, so each token is visited at most once.
    /// </summary>
    protected override DeclarationList ParseLayers(IList<CssToken> tokens,DeclarationList setter)
    {
        for (var i = 0; i < tokens.Count; i++)
        {
            var color = tokens[i];
            var colorType = color.Type;
            switch (colorType)
            {
                // Any token typed as a plain identifier or a hex color becomes the color longhand.
                case TokenType.Ident:
                case TokenType.Hexcolor:
                    setter.Add(new ColorDeclaration(GetOwner(), new[] {color}));
                    if (TokenLookup.IsImportant(tokens, i + 1))
                    {
                        // The flag is set on the declaration just stored under BackgroundColor,
                        // and the marker token is stepped over.
                        setter[PropertyType.BackgroundColor].SetImportant(true);
                        i++;
                    }
                    break;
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
                case TokenType.KeywordLeft:
                case TokenType.KeywordCenter:
                case TokenType.KeywordRight:
                case TokenType.KeywordTop:
                case TokenType.KeywordBottom:
                    // A position value may pair with the next token, e.g. 10px followed by top
                    // yields one position built from both; the bound check keeps tokens[i + 1] in
                    // range before its type is read.
                    if ((i < tokens.Count - 1)
                        && IsPositionValue(tokens[i + 1].Type))
                    {
                        setter.Add(new BackgroundPositionProperty(GetOwner(),
                                                                  new[]
                                                                      {
                                                                          color,
                                                                          tokens[i + 1]
                                                                      }));
                        i++;
                    }
                    else
                    {
                        // A lone position token, such as a trailing center, becomes a one-token
                        // position.
                        setter.Add(new BackgroundPositionProperty(GetOwner(), new[] {color}));
                    }
                    // Checked after any pairing, so the marker is looked for after the second
                    // position token when one was consumed.
                    if (TokenLookup.IsImportant(tokens, i + 1))
                    {
                        setter[PropertyType.BackgroundPosition].SetImportant(true);
                        i++;
                    }
                    break;
                case TokenType.KeywordRepeat:
                case TokenType.KeywordRepeatX:
                case TokenType.KeywordRepeatY:
                case TokenType.KeywordNoRepeat:
                    setter.Add(new RepeatDeclaration(GetOwner(), new[] {color}));
                    if (TokenLookup.IsImportant(tokens, i + 1))
                    {
                        setter[PropertyType.BackgroundRepeat].SetImportant(true);
                        i++;
                    }
                    break;
                case TokenType.KeywordNone:
                case TokenType.Url:
                    setter.Add(new BackgroundImageProperty(GetOwner(), new[] {color}));
                    if (TokenLookup.IsImportant(tokens, i + 1))
                    {
                        setter[PropertyType.BackgroundImage].SetImportant(true);
                        i++;
                    }
                    break;
                case TokenType.KeywordScroll:
                case TokenType.KeywordFixed:
                    setter.Add(new BackgroundAttachmentProperty(GetOwner(), new[] {color}));
                    if (TokenLookup.IsImportant(tokens, i + 1))
                    {
                        setter[PropertyType.BackgroundAttachment].SetImportant(true);
                        i++;
                    }
                    break;
                default:
                    // Any other token type aborts the whole shorthand rather than being skipped.
                    throw new CssUnexpectedTokenException(color);
            }
        }
        // If nothing is declared, for example with an empty token list, the owner token is
        // reported as unexpected.
        if (setter.CountDeclared() != 0)
        {
            return setter;
        }
        throw new CssUnexpectedTokenException(GetOwner());
    }

    /// <summary>
    /// Mirrors the position cases of the main switch, so a second position token is accepted only
    /// if it could also start a position on its own.
    /// </summary>
    private static bool IsPositionValue(TokenType type)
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
            case TokenType.KeywordLeft:
            case TokenType.KeywordCenter:
            case TokenType.KeywordRight:
            case TokenType.KeywordTop:
            case TokenType.KeywordBottom:
                return true;
            default:
                return false;
        }
    }

    protected override DeclarationList CreateDefaults()
    {
        // One initial declaration for each of the five longhands the parser can emit.
        var setter = new DeclarationList();
        setter.Add(BackgroundAttachmentProperty.CreateInitial);
        setter.Add(ColorDeclaration.InitialValue);
        setter.Add(BackgroundImageProperty.CreateDefault);
        setter.Add(RepeatDeclaration.InitialValue);
        setter.Add(BackgroundPositionProperty.CreateInitial);
        return setter;
    }

    protected override PropertyBase<PropertyValue> CreateEmpty()
    {
        return new BackgroundProperty4();
    }
}
