/*
 * Declares the transform-origin property, handing the whole declared token list to the
 * TransformOriginValue constructor rather than reading tokens here, with
 * TransformOriginValue.Default as start value.
 */
using LanvoDex.General.Paper.Css.Converters;
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;


internal class TransformOriginProperty : CssProperty<TransformOriginValue>
{
    internal TransformOriginProperty(CssValue2 source, IList<CssValue2> values)
        : base(PropertyType.TransformOrigin, source, values)
    {
    }

    internal TransformOriginProperty(TransformOriginValue initial)
        : base(PropertyType.TransformOrigin, initial)
    {
    }

    private TransformOriginProperty() : base()
    {
    }

    internal override TransformOriginValue BuildValue(IList<CssValue2> values)
    {
        // All values are passed at once and none are checked here, so any count or order rules are
        // applied inside TransformOriginValue.
        return new TransformOriginValue(values);
    }

    protected override CssProperty<TransformOriginValue> CreateEmpty()
    {
        return new TransformOriginProperty();
    }

    /// <summary>
    /// Each read wraps TransformOriginValue.Default in a new property instance.
    /// </summary>
    public static TransformOriginProperty Default
    {
        get { return new TransformOriginProperty(TransformOriginValue.Default); }
    }
}
