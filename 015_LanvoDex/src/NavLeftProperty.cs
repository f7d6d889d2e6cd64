/*
 * Holds a nav-left declaration as a ContentProperty built from the first value of the declaration.
 * Initial starts it at auto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class NavLeftProperty : CssPropertyValue<ContentProperty>
{
    internal NavLeftProperty(Token name, IList<Token> tokens) : base(PropertyType.NavLeft, name, tokens) { }

    /// <summary>
    /// This constructor is private, so outside this class a value can come only from parsing tokens
    /// or from Initial.
    /// </summary>
    private NavLeftProperty(ContentProperty value) : base(PropertyType.NavLeft, value) { }

    private NavLeftProperty() { }

    internal override ContentProperty ParseValue(IList<Token> tokens)
    {
        var value = new DeclarationValues(Reader(), tokens);
        return new ContentProperty(value.FirstValue);
    }

    protected override CssPropertyValue<ContentProperty> CreateInstance()
    {
        return new NavLeftProperty();
    }

    internal static NavLeftProperty Initial
    {
        get { return new NavLeftProperty(ContentProperty.CreateAuto()); }
    }
}
