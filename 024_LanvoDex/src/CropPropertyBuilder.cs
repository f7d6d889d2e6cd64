/*
 * Builds the crop property of the CSS model, either by reading a list of terms or by wrapping an
 * existing CropValue, and gives the base class empty and default instances.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class CropPropertyBuilder : PropertyBase<CropValue>
{

    internal CropPropertyBuilder(CssTerm termInEffect, IList<CssTerm> values) : base(PropertyType.Crop, termInEffect, values) { }

    private CropPropertyBuilder()
    { }

    internal CropPropertyBuilder(CropValue value)
        : base(PropertyType.Crop, value)
    { }

    internal override CropValue CreateFromValues(IList<CssTerm> values)
    {
        // The reader's adeg call runs before adee, and adee's result becomes the new CropValue.
        ComponentValueReader reader = new ComponentValueReader(izz(), values);
        reader.adeg();
        return new CropValue(reader.adee());
    }

    protected override PropertyBase<CropValue> CreateEmpty()
    {
        return new CropPropertyBuilder();
    }

    /// <summary>
    /// The default is built from CropValue.lpc() through the value constructor.
    /// </summary>
    public static CropPropertyBuilder CreateDefault()
    {
        return new CropPropertyBuilder(CropValue.lpc());
    }
}
