/// <summary>
/// Models column-count as a PropertyBase over CssValue. Parsing groups the tokens into a
/// DeclarationGroup, validates the group and keeps its first declaration. CreateInitial wraps
/// CssValue.CreateDefault.
/// </summary>
internal class ColumnCountProperty : PropertyBase<CssValue>
{
    internal ColumnCountProperty(ComponentValue2 nameToken, System.Collections.Generic.IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnCount, nameToken, values) { }
    internal ColumnCountProperty(CssValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnCount, value) { }
    private ColumnCountProperty() { }
    internal override CssValue Parse(
      System.Collections.Generic.IList<ComponentValue2> values)
    {
        // Validate runs before FirstDeclaration is read, so a malformed group fails here instead
        // of producing a value; only the first declaration becomes the CssValue.
        var declarations = new DeclarationGroup(NameToken(), values);
        declarations.Validate();

        return new CssValue(declarations.FirstDeclaration());
        }
    protected override PropertyBase<CssValue> CreateNew()
    {
        return new ColumnCountProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    static public ColumnCountProperty CreateInitial()
    {
        return
        new ColumnCountProperty(CssValue.CreateDefault());
    }
}
