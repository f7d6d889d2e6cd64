/*
 * Parses and holds the border-spacing property as a CssBorderSpacing value. ParseValue accepts one
 * or two tokens, and each must succeed through LengthGenerator.TryGenerate. The two-token form
 * keeps both tokens with their lengths, while the one-token form keeps only one. Other counts
 * raise a CssParseException at the property's first token, and CreateInitial wraps
 * CssBorderSpacing's initial value.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;


internal class BorderSpacingProperty : TypedProperty<CssBorderSpacing>
{

    internal BorderSpacingProperty(TokenReader first,
        IList<TokenReader> entities)
        : base(PropertyType.BorderSpacing, first, entities)
    {
    }

    internal BorderSpacingProperty(CssBorderSpacing entity)
        : base(PropertyType.BorderSpacing, entity)
    {
    }

    /// <summary>
    /// Within this class it is used only by CreateEmptyHandler to get a blank instance.
    /// </summary>
    private BorderSpacingProperty()
    {
    }

    #region implement TypedProperty methods.


    internal override CssBorderSpacing ParseValue(
        IList<TokenReader> entityList)
    {

        switch (entityList.Count)
        {
            // Tokens are checked in order, so a bad first token is reported before the second is
            // looked at. The exception always points at the token that failed.
            case 2:
                CssLength2 vNumber1;
                CssLength2 vNumber2;
                if (!new LengthGenerator().TryGenerate(entityList[0],
                    out vNumber1))
                {
                    throw new CssParseException(entityList[0]);
                }
                if (new LengthGenerator().TryGenerate(entityList[1],
                    out vNumber2))
                {

                    return new CssBorderSpacing(entityList[0], vNumber1,
                        entityList[1], vNumber2);
                }
                else
                {

                    throw new CssParseException(entityList[1]);
                }

            case 1:
                CssLength2 vNumber;
                if (new LengthGenerator().TryGenerate(entityList[0],
                    out vNumber))
                {

                    return new CssBorderSpacing(entityList[0], vNumber);
                }
                else
                {

                    throw new CssParseException(entityList[0]);
                }

            // An empty list and a list of three or more tokens are both reported at GetFirstToken
            // rather than at a specific value.
            case 0:

                throw new CssParseException(GetFirstToken());

            default:

                throw new CssParseException(GetFirstToken());
        }

    }

    #endregion

    protected override TypedProperty<CssBorderSpacing>
        CreateEmptyHandler()
    {
        return new BorderSpacingProperty();
    }
    /// <summary>
    /// Gets the initial instance.
    /// </summary>
    public static BorderSpacingProperty CreateInitial()
    {
        return new BorderSpacingProperty(
            CssBorderSpacing.CreateInitial());
    }
}
