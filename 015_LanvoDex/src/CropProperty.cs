/// <summary>
/// Crop property holding a CropValue. ParseValue validates the declaration and hands only its first
/// value to CropValue, which interprets it. Create uses CropValue.Default(), and CreateInstance
/// supplies a bare instance for the base class.
/// </summary>
internal class CropProperty : CssPropertyValue<CropValue> {
    internal CropProperty(Token token, System.Collections.Generic.IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Crop, token, values)
    {
    }

    private CropProperty()
        : base()
    {
    }

    internal CropProperty(CropValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Crop, value)
    {
    }

    internal override CropValue ParseValue(System.Collections.Generic.IList<Token> values)
    {
        DeclarationValues declaration = new DeclarationValues(Reader(), values);
        declaration.Validate();
        // Validation has already run by this point, and only the first value is used.
        return new CropValue(declaration.FirstValue);
    }

    protected override CssPropertyValue<CropValue> CreateInstance()
    {
        return new CropProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static CropProperty Create()
    {
        return new CropProperty(CropValue.Default());
    }
}
