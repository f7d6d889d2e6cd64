/// <summary>
/// Holds the baseline shift property as a BaselineShiftValue, either parsed from tokens or supplied
/// through the internal value constructor. Parse hands the tokens to a CssValueParser and wraps the
/// token it reports. CreateInitial uses BaselineShiftValue's initial form.
/// </summary>
internal class BaselineShiftProperty : CssPropertyBase<BaselineShiftValue>
{
    internal BaselineShiftProperty(CssToken2 token, System.Collections.Generic.IList<CssToken2> tokens) : base (LanvoDex.General.Paper.Css.Model.PropertyType.BaselineShift, token, tokens) { }
    internal BaselineShiftProperty(BaselineShiftValue value) : base (LanvoDex.General.Paper.Css.Model.PropertyType.BaselineShift, value) { }
    private BaselineShiftProperty() { }
    internal override BaselineShiftValue Parse(System.Collections.Generic.IList<CssToken2> tokens)
    {
        CssValueParser parser = new CssValueParser(GetPropertyType(), tokens);
        // This path sets no inherit flag and raises no syntax error itself, so the token reaches
        // BaselineShiftValue unchanged.
        return new BaselineShiftValue(parser.GetToken());
    }
    protected override CssPropertyBase<BaselineShiftValue> CreateDefault()
    {
        return new BaselineShiftProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static BaselineShiftProperty CreateInitial()
    {
        return new BaselineShiftProperty(BaselineShiftValue.CreateInitial());
    }
}
