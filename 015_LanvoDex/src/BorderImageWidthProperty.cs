/*
 * Holds the border-image-width property, whose value is a BorderImageWidthValues built from the
 * token list of a declaration. ParseValue rejects an empty list and passes the rest to
 * BorderImageWidthValues, which checks the count and parses each side. CreateInitial gives the
 * default of 1 on every side.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderImageWidthProperty : CssPropertyValue<BorderImageWidthValues>
{
    #region Constructor

    internal BorderImageWidthProperty(Token implied, IList<Token> expression)
        : base(PropertyType.BorderImageWidth, implied, expression)
    {
    }

    internal BorderImageWidthProperty(BorderImageWidthValues quad)
        : base(PropertyType.BorderImageWidth, quad)
    {
    }
    private BorderImageWidthProperty()
    {
    }

    #endregion

    #region Overriden members

    internal override BorderImageWidthValues ParseValue(IList<Token> expression)
    {
        // An empty list must be rejected here, because the BorderImageWidthValues constructor
        // reads expression[0] before it does any other checks.
        if (expression.Count == 0)
        {
            throw new UnexpectedTokenException(Reader());
        }

        return new BorderImageWidthValues(expression);
    }

    protected override CssPropertyValue<BorderImageWidthValues> CreateInstance()
    {
        return new BorderImageWidthProperty();
    }

    #endregion

    #region Internal members

    public static BorderImageWidthProperty CreateInitial()
    {
        return new BorderImageWidthProperty(BorderImageWidthValues.CreateInitial());
    }

    #endregion
}
