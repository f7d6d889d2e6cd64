/*
 * Represents the caption-side property as a CaptionSide struct value. The CssStructValue base
 * handles parsing of the declaration tokens, and this class only fixes the property type, hands
 * out empty instances through CreateInstance, and sets the initial value.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

/// <summary>
/// http://www.w3.org/TR/CSS2/tables.html
/// 17.4.1. Caption position and alignment: the 'caption-side' property
/// </summary>
internal class CaptionSideProperty : CssStructValue<CaptionSide>
{
    internal CaptionSideProperty(Token token, IList<Token> tokens) :
        base(PropertyType.CaptionSide, token, tokens)
    {
    }

    private CaptionSideProperty()
    {
    }

    internal CaptionSideProperty(CaptionSide value) :
        base(PropertyType.CaptionSide, value)
    {
    }

    protected override CssPropertyValue<StructValue<CaptionSide>> CreateInstance()
    {
        return new CaptionSideProperty();
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public static CaptionSideProperty CreateInitial()
    {
        // A caption-side value starts as Top.
        return new CaptionSideProperty(CaptionSide.Top);
    }
}
