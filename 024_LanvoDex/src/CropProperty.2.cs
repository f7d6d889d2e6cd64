/// <summary>
/// Crop property holding a CropValue that is parsed from tokens or given directly. Its default is
/// auto, and CreateEmpty uses the private constructor.
/// </summary>
internal class CropProperty : PropertyBase<CropValue>
{
    internal CropProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Crop, A_0, A_1)
    {
    }

    private CropProperty()
    {
    }

    internal CropProperty(CropValue A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Crop, A_0)
    {
    }

    internal override CropValue ParseValue(System.Collections.Generic.IList<CssToken> A_0)
    {
        // EnsureSingleToken runs before Current() is read, so the value is built from the parser's
        // current token only.
        CssValueParser a = new CssValueParser(GetPropertyType(), A_0);
        a.EnsureSingleToken();
        return new CropValue(a.Current());
    }

    protected override PropertyBase<CropValue> CreateEmpty()
    {
        return new CropProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static CropProperty DefaultCrop()
    {
        return new CropProperty(CropValue.Auto());
    }
}
