/*
 * Border-left-width property holding a BorderWidthValue, built either from tokens or from a ready
 * value. The two static factories each wrap one preset, taken from BorderWidthValue.omp() or
 * BorderWidthValue.omq().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderLeftWidthProperty : PropertyBase<BorderWidthValue>
{
    internal BorderLeftWidthProperty(CssTerm current, IList<CssTerm> tokens)
        : base(PropertyType.BorderLeftWidth, current, tokens)
    {
    }
    internal BorderLeftWidthProperty(BorderWidthValue cssValue)
        : base(PropertyType.BorderLeftWidth, cssValue)
    {
    }
    private BorderLeftWidthProperty()
    {
    }
    /// <summary>
    /// Supplies the base with a blank instance through the private constructor, which is its only
    /// caller here.
    /// </summary>
    protected override PropertyBase<BorderWidthValue> CreateInstance()
    {
        return new BorderLeftWidthProperty();
    }

    public static BorderLeftWidthProperty CreateFromFirstPreset()
    {
        return new BorderLeftWidthProperty(BorderWidthValue.omp());
    }

    public static BorderLeftWidthProperty CreateFromSecondPreset()
    {
        return new BorderLeftWidthProperty(BorderWidthValue.omq());
    }
}
