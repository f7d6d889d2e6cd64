/*
 * Defines the transform-origin property. CreateValue hands the whole component-value list to
 * TransformOriginValue with no PerspectiveParser step. CreateInstance supplies a blank copy, and
 * Initial builds the default from TransformOriginValue.iui.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TransformOriginProperty : PropertyBase<TransformOriginValue>
{
    internal TransformOriginProperty(ComponentValue term, IList<ComponentValue> importants)
        : base(PropertyType.TransformOrigin, term, importants)
    { }
    internal TransformOriginProperty(TransformOriginValue value)
        : base(PropertyType.TransformOrigin, value)
    { }
    private TransformOriginProperty()
        : base()
    { }

    internal override TransformOriginValue CreateValue(IList<ComponentValue> values)
    {
        // The full list is passed on unchanged, so TransformOriginValue receives every value
        // rather than one token.
        return new TransformOriginValue(values);
    }

    protected override PropertyBase<TransformOriginValue> CreateInstance()
    {
        return new TransformOriginProperty();
    }

    #region CSSPropertyPercentage.Initial

    public static TransformOriginProperty Initial()
    {
        return new TransformOriginProperty(TransformOriginValue.iui());
    } 

    #endregion
}
