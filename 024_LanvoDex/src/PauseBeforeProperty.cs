/// <summary>
/// Models pause-before as a PropertyBase over CssValue, which holds both the source token and a
/// parsed CssLength. Parsing reads a length from the first declaration. The initial value is 0 in
/// the Number unit, paired with an empty component.
/// </summary>
internal class PauseBeforeProperty : PropertyBase<CssValue>
{
    internal PauseBeforeProperty(ComponentValue2 nameToken, System.Collections.Generic.IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PauseBefore, nameToken, values) { }
    private PauseBeforeProperty() { }
    internal PauseBeforeProperty(CssValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PauseBefore, value) { }
    internal override CssValue Parse(System.Collections.Generic.IList<ComponentValue2> values)
    {
        var declarations = new DeclarationGroup(NameToken(), values);
        CssLength length;
        // If an ExpressionReader created with true cannot read a length from the first
        // declaration, a TokenException is thrown at that declaration; no Validate call is made
        // first.
        if (!new ExpressionReader(true).TryReadLength(declarations.FirstDeclaration(), out length))
            throw new TokenException(declarations.FirstDeclaration());
        return new CssValue(declarations.FirstDeclaration(), length);
    }
    protected override PropertyBase<CssValue> CreateNew()
    {
        return new PauseBeforeProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    static public PauseBeforeProperty CreateInitial()
    {
        return
        new PauseBeforeProperty(
        new CssValue(ComponentValue2.CreateEmpty(),
        new CssLength(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
