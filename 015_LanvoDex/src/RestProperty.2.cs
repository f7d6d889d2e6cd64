using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

class RestProperty: ShorthandProperty
{
    /// <summary>
    /// Constructor using a <see cref="IList{TokenReader}"/> as a list of values.
    /// </summary>
    internal RestProperty(TokenReader A_0, IList<TokenReader> A_1)
        : base(PropertyType.Rest, A_0, A_1)
    {
    }

    private RestProperty()
    {
    }

    /// <summary>
    /// Splits the shorthand values into its component properties.
    /// </summary>
    /// <param name="A_0">
    /// The list of <see cref="TokenReader"/>
    /// </param>
    /// <param name="A_1">
    /// The <see cref="PropertyList"/> to complete.
    /// </param>
    /// <returns>
    /// The completed <see cref="PropertyList"/>.
    /// </returns>
    protected override PropertyList Expand(IList<TokenReader> A_0, PropertyList A_1)
    {
        switch (A_0.Count)
        {
            case 0:
                throw new CssParseException(Token);
            case 1:
                A_1.Add(new ValueComponent(Token, new TokenReader[] { A_0[0] }));
                A_1.Add(new RestAfterProperty(Token, new TokenReader[] { A_0[0] }));
                break;
            case 2:
                A_1.Add(new ValueComponent(Token, new TokenReader[] { A_0[0] }));
                A_1.Add(new RestAfterProperty(Token, new TokenReader[] { A_0[1] }));
                break;
            default:
                throw new CssParseException(A_0[2]);
        }
        return A_1;
    }

    /// <summary>
    /// Returns an uninitialized <see cref="RestProperty"/> used to generate the default value.
    /// </summary>
    protected override TypedStyleProperty<DeclarationListText> CreateInstance()
    {
        return new RestProperty();
    }

    protected override PropertyList DefaultComponents()
    {
        PropertyList components = new PropertyList();
        components.Add(ValueComponent.DefaultValue());
        components.Add(RestAfterProperty.DefaultValue());
        return components;
    }
}
