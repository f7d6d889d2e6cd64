/// <summary>
/// Holds the drop initial size property as a DropInitialSizeValue, parsed from tokens or given
/// through the internal value constructor. Parse wraps the token reported by a CssValueParser.
/// CreateInitial and CreateDefault supply the initial and bare instances.
/// </summary>
internal class DropInitialSizeProperty : CssPropertyBase<DropInitialSizeValue>
{
    internal DropInitialSizeProperty(CssToken2 token, System.Collections.Generic.IList<CssToken2> tokens) : base (LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialSize, token, tokens) { }
    internal DropInitialSizeProperty(DropInitialSizeValue value) : base (LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialSize, value) { }
    private DropInitialSizeProperty() { }
    internal override DropInitialSizeValue Parse(System.Collections.Generic.IList<CssToken2> tokens)
    {
        CssValueParser parser = new CssValueParser(GetPropertyType(), tokens);
        // No inherit flag is set and no token is rejected here, so any validation is left to
        // DropInitialSizeValue.
        return new DropInitialSizeValue(parser.GetToken());
    }
    protected override CssPropertyBase<DropInitialSizeValue> CreateDefault()
    {
        return new DropInitialSizeProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static DropInitialSizeProperty CreateInitial()
    {
        return new DropInitialSizeProperty(DropInitialSizeValue.CreateInitial());
    }
}
