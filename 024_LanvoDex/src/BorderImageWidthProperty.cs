/*
 * Models the border-image-width property as a typed property holding a BorderImageWidthValue. The
 * token constructor hands the name and value tokens to the base. Header turns a non-empty token
 * list into a value and throws CssParseException when the list is empty. CreateDefault wraps the
 * value type's own default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderImageWidthProperty : TypedProperty<BorderImageWidthValue>
{
    #region Constructors

    internal BorderImageWidthProperty(TokenReader nameToken, IList<TokenReader> valueTokens)
        : base(PropertyType.BorderImageWidth, nameToken, valueTokens)
    {
    }

    internal BorderImageWidthProperty(BorderImageWidthValue value)
        : base(PropertyType.BorderImageWidth, value)
    {
    }

    private BorderImageWidthProperty()
    {
    }

    #endregion

    #region Overriden methods

    internal override BorderImageWidthValue Header(IList<TokenReader> tokens)
    {
        // With no tokens there is no width to build, so the exception is keyed by the property
        // type, since there is no offending token to report.
        if (tokens.Count == 0)
        {
            throw new CssParseException(GetPropertyType());
        }

        return new BorderImageWidthValue(tokens);
    }

    protected override TypedProperty<BorderImageWidthValue> CreateEmpty()
    {
        return new BorderImageWidthProperty();
    }

    #endregion

    #region Instance methods

    [System.Runtime.CompilerServices.SpecialName]
    public static BorderImageWidthProperty CreateDefault()
    {
        // The default is taken entirely from BorderImageWidthValue.CreateDefault, so changing the
        // initial width belongs there.
        return new BorderImageWidthProperty(BorderImageWidthValue.CreateDefault());
    }

    #endregion
}
