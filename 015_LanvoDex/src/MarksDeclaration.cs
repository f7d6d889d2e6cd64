/*
 * Declares the marks property as a CssStructValue over Marks. It supplies the property type, the
 * instance factory and a default of Marks.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MarksDeclaration : CssStructValue<Marks>
{
    internal MarksDeclaration(Token name, IList<Token> tokens) : base(PropertyType.Marks, name, tokens)
    {
    }

    internal MarksDeclaration(Marks value) : base(PropertyType.Marks, value)
    {
    }

    private MarksDeclaration()
    {
    }

    protected override CssPropertyValue<StructValue<Marks>> CreateInstance()
    {
        return new MarksDeclaration();
    }

    public static MarksDeclaration CreateDefault()
    {
        return new MarksDeclaration(Marks.None);
    }
}
