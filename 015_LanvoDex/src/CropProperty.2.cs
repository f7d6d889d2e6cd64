/*
 * Crop property whose value comes from the first token of the list once ValueReader has validated
 * it. CreateInitial wraps CropValue.CreateDefault(), and CreateProperty gives the base class a
 * blank instance.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class CropProperty : PropertyBase<CropValue>
{
    internal CropProperty(CssToken A_0, IList<CssToken> A_1)
      : base(PropertyType.Crop, A_0, A_1)
    {
    }

    private CropProperty()
    {
    }

    internal CropProperty(CropValue A_0)
      : base(PropertyType.Crop, A_0)
    {
    }

    internal override CropValue ParseValue(IList<CssToken> A_0)
    {
        ValueReader valueReader = new ValueReader(this.GetOwner(), A_0);
        valueReader.Validate();
        // Any tokens after the first are not passed to CropValue.
        return new CropValue(valueReader.FirstValue());
    }

    protected override PropertyBase<CropValue> CreateProperty()
    {
        return new CropProperty();
    }

    public static CropProperty CreateInitial()
    {
        return new CropProperty(CropValue.CreateDefault());
    }
}
