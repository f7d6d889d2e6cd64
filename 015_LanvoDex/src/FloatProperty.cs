/*
 * Ties the FloatType enum to the Float property through CssStructValue, with FloatType.None as the
 * default.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class FloatProperty : CssStructValue<FloatType>
{
    internal FloatProperty(Token expression, IList<Token> original) : base(PropertyType.Float, expression, original) { }
    internal FloatProperty(FloatType Float) : base(PropertyType.Float, Float) { }
    private FloatProperty() { }
    protected override CssPropertyValue<StructValue<FloatType>> CreateInstance()
    {
        return new FloatProperty();
    }
    /// <summary>
    /// Each call builds a fresh instance, so callers do not share a default object.
    /// </summary>
    public static FloatProperty CreateDefault()
    {
        return new FloatProperty(FloatType.None);
    }
}
