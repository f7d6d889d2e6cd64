/// <summary>
/// Read-only description of a CSS property: its PropertyType kind, its text, a CssValue, and a
/// PseudoElementKey returned by Unit.
/// </summary>
internal interface IPropertyDescriptor
{
    [System.Runtime.CompilerServices.SpecialName]
    LanvoDex.General.Paper.Css.Model.PropertyType Kind();
    [System.Runtime.CompilerServices.SpecialName]
    string Text();
    [System.Runtime.CompilerServices.SpecialName]
    CssValue Value();
    [System.Runtime.CompilerServices.SpecialName]
    PseudoElementKey Unit();
}
