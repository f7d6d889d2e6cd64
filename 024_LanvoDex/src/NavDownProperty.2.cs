/// <summary>
/// Models nav-down as a PropertyBase over IdentifierValue, and parsing keeps only the first
/// declaration of the token group. The value constructor is private, so CreateInitial, which uses
/// IdentifierValue.CreateDefault, is the only way to build one from a value.
/// </summary>
internal class NavDownProperty : PropertyBase<IdentifierValue>
{

    internal NavDownProperty(ComponentValue2 nameToken, System.Collections.Generic.IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavDown, nameToken, values) { }
    private NavDownProperty(IdentifierValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavDown, value) { }
    private NavDownProperty() { }
    internal override IdentifierValue Parse(System.Collections.Generic.IList<ComponentValue2> values)
    {
        // Unlike ColumnCountProperty.Parse, this makes no Validate call before FirstDeclaration is
        // read.
        var declarations = new DeclarationGroup(NameToken(), values);
        return new IdentifierValue(declarations.FirstDeclaration());
    }
    protected override PropertyBase<IdentifierValue> CreateNew()
    {
        return new NavDownProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    static internal NavDownProperty CreateInitial()
    {
        return new NavDownProperty(IdentifierValue.CreateDefault());
    }
}
