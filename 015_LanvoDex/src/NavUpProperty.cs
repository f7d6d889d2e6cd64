/*
 * Holds a navigation value wrapped around the declaration's first value token, with auto as the
 * initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class NavUpProperty : CssPropertyValue<ContentProperty>
{
    internal NavUpProperty(Token declaration, IList<Token> tokens)
        : base(PropertyType.NavUp, declaration, tokens)
    { }

    private NavUpProperty(ContentProperty sample)
        : base(PropertyType.NavUp, sample)
    { }

    private NavUpProperty()
    {
    }

    internal override ContentProperty ParseValue(IList<Token> tokens)
    {
        // No Validate call or kind check happens here, so whatever token comes first is wrapped as
        // it is.
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        return new ContentProperty(values.FirstValue);
    }

    protected override CssPropertyValue<ContentProperty> CreateInstance()
    {
        return new NavUpProperty();
    }

    internal static NavUpProperty CreateInitial()
    {
        // The initial value is auto.
        return new NavUpProperty(ContentProperty.CreateAuto());
    }
}
