/*
 * Represents the border-spacing property, whose value is a BorderSpacingProperty2 built from one
 * or two length tokens. ParseValue checks the number of tokens and requires each token to parse as
 * a CSS length. Each parsed length is stored together with its source token. CreateInitial uses
 * the default from BorderSpacingProperty2.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderSpacingProperty : CssPropertyValue<BorderSpacingProperty2>
{
    #region Constructor

    internal BorderSpacingProperty(Token implied, IList<Token> expression)
        : base(PropertyType.BorderSpacing, implied, expression)
    {
    }

    internal BorderSpacingProperty(BorderSpacingProperty2 borderSpacing)
        : base(PropertyType.BorderSpacing, borderSpacing)
    {
    }

    private BorderSpacingProperty()
    {
    }

    #endregion

    #region Overriden members

    internal override BorderSpacingProperty2 ParseValue(IList<Token> expression)
    {
        // The number of tokens decides the result: an empty list or a list of more than two tokens
        // throws, and one or two tokens are each parsed as a length.
        switch (expression.Count)
        {
            case 0:
                throw new UnexpectedTokenException(Reader());
            case 1:
                var lengthTwo = new CssValueParser();
                CssLength length;
                // A single value such as "2px" is stored with its token. If it does not read as a
                // length, the error points to that token.
                if (lengthTwo.ReadFrom(expression[0], out length))
                {
                    return new BorderSpacingProperty2(expression[0], length);
                }
                throw new UnexpectedTokenException(expression[0]);
            case 2:
                CssLength lengthOne;
                CssLength lengthFour;

                // For "2px 4px", the length from 2px goes into lengthFour and the length from 4px
                // goes into lengthOne. Both are then passed to BorderSpacingProperty2 in source
                // order, each with its own token.
                if (!(new CssValueParser().ReadFrom(expression[0], out lengthFour)))
                    throw new UnexpectedTokenException(expression[0]);
                
                if (!(new CssValueParser().ReadFrom(expression[1], out lengthOne)))
                    throw new UnexpectedTokenException(expression[1]);
                
                return new BorderSpacingProperty2(expression[0], lengthFour, expression[1], lengthOne);

            default:
                throw new UnexpectedTokenException(Reader());
        }
       
    }

    protected override CssPropertyValue<BorderSpacingProperty2> CreateInstance()
    {
        return new BorderSpacingProperty();
    }

    #endregion

    public static BorderSpacingProperty CreateInitial()
    {
        return new BorderSpacingProperty(BorderSpacingProperty2.CreateDefault());
    }
}
