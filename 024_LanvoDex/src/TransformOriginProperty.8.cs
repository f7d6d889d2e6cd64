/*
 * Models the transform-origin declaration as a property holding a TransformOriginValue. Instances
 * come from parsed source terms, from a ready value, or blank through CreateEmpty.
 * CreateFromValues turns a list of CSS terms into the value object.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Represents the CSS TransformOrigin property.
/// </summary>
class TransformOriginProperty : PropertyBase<TransformOriginValue>
{
    #region ctors

    internal TransformOriginProperty(CssValue3 sourceCode, IList<CssValue3> terms)
        : base(PropertyType.TransformOrigin, sourceCode, terms)
    {
    }

    internal TransformOriginProperty(TransformOriginValue abstractValue)
        : base(PropertyType.TransformOrigin, abstractValue)
    {
    }

    TransformOriginProperty()
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// All interpretation of the terms happens in the TransformOriginValue constructor, and this
    /// method only passes the list through.
    /// </summary>
    internal override TransformOriginValue CreateFromValues(IList<CssValue3> values)
    {
        return new TransformOriginValue(values);
    }

    protected override PropertyBase<TransformOriginValue> CreateEmpty()
    {
        return new TransformOriginProperty();
    }

    #endregion
    #region Static properties

    /// <summary>
    /// Each read builds a new property around TransformOriginValue.CreateDefault() rather than
    /// returning a shared instance.
    /// </summary>
    public static TransformOriginProperty DefaultInstance
    {
        get
        {
            return new TransformOriginProperty(TransformOriginValue.CreateDefault());
        }
    }

    #endregion
}
