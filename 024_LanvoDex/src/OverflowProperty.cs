/// <summary>
/// Expands the overflow shorthand into separate OverflowX and OverflowY declarations collected in a
/// ComponentList. One value sets both axes, and two values set one axis each. The initial list
/// holds the initial values of both declarations.
/// </summary>
internal class OverflowProperty : CssListProperty
{
    /// <summary>
    /// The base receives PropertyType.OverflowX as this property's type.
    /// </summary>
    internal OverflowProperty(ComponentValue2 nameToken, System.Collections.Generic.IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowX, nameToken, values) { }

    private OverflowProperty() { }
    protected override ComponentList ParseInto(
        System.Collections.Generic.IList<ComponentValue2> values,
        ComponentList list)
    {
        switch (values.Count)
        {
            // With one value, both declarations receive the same full values list.
            case 1:
                list.Add(
                    new OverflowXDeclaration(NameToken(), values));
                list.Add(
                new OverflowYDeclaration(NameToken(), values));

                break;
            case 2:
            {
                // With two values, if the group is marked important, both axes take only its first
                // declaration; otherwise values[0] goes to OverflowX and values[1] goes to
                // OverflowY.
                var declarations = new DeclarationGroup(NameToken(), values);
                if (declarations.IsImportant())
                {
                    list.Add(new OverflowXDeclaration(NameToken(),
                        new[] { declarations.FirstDeclaration() }));
                    list.Add(new OverflowYDeclaration(NameToken(),
                        new[] { declarations.FirstDeclaration() }));
                }
                else
                {
                    list.Add(new OverflowXDeclaration(NameToken(),
                        new[] { values[0] }));

                    list.Add(new OverflowYDeclaration(NameToken(),
                        new[] { values[1] }));
                }

                break;
            }
            // Three or more values throw, reporting the third token.
            default:
            throw new TokenException(values[2]);
        }
        return list;
    }
    protected override ComponentList GetInitialValues()
    {
        // X is added before Y, the same order ParseInto uses.
        var initialValues = new ComponentList();
        initialValues.Add(OverflowXDeclaration.CreateInitial());
        initialValues.Add(OverflowYDeclaration.CreateInitial());
        return initialValues;
    }
    protected override PropertyBase<BackgroundValue2> CreateNew()
    {
        return new OverflowProperty();
    }
}
