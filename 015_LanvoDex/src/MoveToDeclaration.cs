/*
 * Declares the move-to property, whose value is either a string or a keyword. Only the first value
 * is kept, and the default is the normal value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MoveToDeclaration : CssPropertyValue<StringOrKeyword>
{
    internal MoveToDeclaration(Token name, IList<Token> tokens) : base(PropertyType.MoveTo, name, tokens)
    {
    }

    private MoveToDeclaration()
    {
    }

    internal MoveToDeclaration(StringOrKeyword value) : base(PropertyType.MoveTo, value)
    {
    }

    /// <summary>
    /// Validate runs before FirstValue is used. StringOrKeyword is given only the first value
    /// token, so it decides whether the token is a string or a keyword.
    /// </summary>
    internal override StringOrKeyword ParseValue(IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        values.Validate();
        return new StringOrKeyword(values.FirstValue);
    }

    protected override CssPropertyValue<StringOrKeyword> CreateInstance()
    {
        return new MoveToDeclaration();
    }

    public static MoveToDeclaration CreateDefault()
    {
        return new MoveToDeclaration(StringOrKeyword.CreateNormal());
    }
}
