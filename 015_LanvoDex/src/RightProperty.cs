/*
 * Holds the CSS right property as a NullableLengthValue that is either auto or a length.
 * ParseValue validates the tokens and reads only the first value. CreateInstance gives the base
 * class a blank instance, and CreateRight builds the default value.
 */
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Drawing rendering css right class
/// </summary>
internal class RightProperty : CssPropertyValue<NullableLengthValue>
{
    #region Constructors

    internal RightProperty(Token token, IList<Token> tokens) : base(PropertyType.Right, token, tokens) { }

    internal RightProperty(NullableLengthValue value) : base(PropertyType.Right, value) { }

    private RightProperty() { }

    /// <summary>
    /// auto, or a length.
    /// </summary>
    internal override NullableLengthValue ParseValue(IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        values.Validate();
        Token token = values.FirstValue;
        // The auto keyword uses the token-only constructor, so no CssLength is attached to the
        // value.
        if (token.Kind == TokenType.KeywordAuto)
        {
            return new NullableLengthValue(token);
        }
        CssLength length;
        // Any other token has to parse as a length, such as 10px, to be stored together with its
        // CssLength.
        if (new CssValueParser().TryParse(token, out length))
        {
            return new NullableLengthValue(token, length);
        }
        // When TryParse reports failure, the first token is thrown as unexpected.
        throw new UnexpectedTokenException(token);
    }

    #endregion

    #region Methods

    protected override CssPropertyValue<NullableLengthValue> CreateInstance()
    {
        return new RightProperty();
    }

    /// <summary>
    /// Each read creates a new property from NullableLengthValue.Default().
    /// </summary>
    public static RightProperty CreateRight
    {
        get
        {
            return new RightProperty(NullableLengthValue.Default());
        }
    }
    #endregion
}
