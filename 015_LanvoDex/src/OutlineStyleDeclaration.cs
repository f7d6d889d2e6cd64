/*
 * Declares the outline style property using the BorderStyle values. The base CssStructValue does
 * the parsing, and the default is BorderStyle.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OutlineStyleDeclaration : CssStructValue<BorderStyle>
{
    internal OutlineStyleDeclaration(Token name, IList<Token> tokens) : base(PropertyType.OutlineStyle, name, tokens)
    {
    }

    internal OutlineStyleDeclaration(BorderStyle value) : base(PropertyType.OutlineStyle, value)
    {
    }

    private OutlineStyleDeclaration()
    {
    }

    protected override CssPropertyValue<StructValue<BorderStyle>> CreateInstance()
    {
        return new OutlineStyleDeclaration();
    }

    public static OutlineStyleDeclaration CreateDefault()
    {
        return new OutlineStyleDeclaration(BorderStyle.None);
    }
}
