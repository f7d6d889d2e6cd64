/*
 * Defines the border-image-repeat property, whose value is a BorderRepeatValue. Parse checks only
 * that some tokens are present and passes the whole list to the BorderRepeatValue constructor.
 * CreateEmpty and CreateDefault give a blank instance and a default-valued one.
 */
using System.Collections.Generic;

internal class BorderImageRepeatProperty : PropertyBase<BorderRepeatValue>
{
    internal BorderImageRepeatProperty(CssToken from, IList<CssToken> to)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageRepeat, from, to)
    {
    }

    internal BorderImageRepeatProperty(BorderRepeatValue defaultValue)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageRepeat, defaultValue)
    {
    }

    private BorderImageRepeatProperty()
    {
    }

    internal override BorderRepeatValue Parse(IList<CssToken> items)
    {
        // An empty token list is rejected here, before BorderRepeatValue ever sees it. The owner
        // token is the one reported.
        if (items.Count == 0)
        {
            throw new CssUnexpectedTokenException(GetOwner());
        }
        return new BorderRepeatValue(items);
    }

    protected override PropertyBase<BorderRepeatValue> CreateEmpty()
    {
        return new BorderImageRepeatProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BorderImageRepeatProperty CreateDefault()
    {
        // The default value comes from BorderRepeatValue.CreateDefault.
        return new BorderImageRepeatProperty(BorderRepeatValue.CreateDefault());
    }
}
