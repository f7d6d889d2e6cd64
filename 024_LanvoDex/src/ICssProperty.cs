/// <summary>
/// A CSS property with a parent declaration, a string value, a type and children.
/// </summary>
internal interface ICssProperty
{
    DeclarationBase GetParent();
    string GetValue();

    LanvoDex.General.Paper.Css.Model.PropertyType get_Type();

    CssStyleSource GetChildren();
}
