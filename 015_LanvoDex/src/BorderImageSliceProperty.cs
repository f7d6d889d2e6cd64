/*
 * Border-image-slice property. ParseValue rejects an empty token list and otherwise hands the
 * whole list to BorderImageSliceValue, which does the real parsing. CreateDefault wraps that
 * class's default of 100 percent on every side.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderImageSliceProperty : CssPropertyValue<BorderImageSliceValue>
{
    internal BorderImageSliceProperty(Token caller, IList<Token> param) : base(PropertyType.BorderImageSlice, caller, param)
    { }

    internal BorderImageSliceProperty(BorderImageSliceValue param) : base(PropertyType.BorderImageSlice, param)
    { }

    private BorderImageSliceProperty() { }


    internal override BorderImageSliceValue ParseValue(IList<Token> param)
    {
        // An empty list is rejected here because the BorderImageSliceValue constructor reads
        // param[0] as its source token.
        if (param.Count == 0)
        {
            throw new UnexpectedTokenException(Reader());
        }
        else
        {
            return new BorderImageSliceValue(param);
        }
    }


    protected override CssPropertyValue<BorderImageSliceValue> CreateInstance() { return new BorderImageSliceProperty() { }; }

    public static BorderImageSliceProperty CreateDefault() { return new BorderImageSliceProperty(BorderImageSliceValue.CreateDefaultValue()); }
}
