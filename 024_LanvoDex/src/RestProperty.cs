/*
 * Treats rest as a shorthand: ExpandRest splits its tokens into a RestLeftDeclaration and a
 * RestRightDeclaration, and CreateDefaults gives both their initial values.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

//http://www.w3.org/TR/css3-speech/
internal class RestProperty : ListPropertyBase
{
    internal RestProperty(
        TokenReader sourceToken,
        IList<TokenReader> tokens
        )
        : base(PropertyType.Rest, sourceToken, tokens)
    { }

    private RestProperty()
    { }

    protected override DeclarationList ExpandRest(IList<TokenReader> tokens, DeclarationList list)
    {
        // One token sets both sides, two tokens set left then right, and zero or more than two
        // tokens fail; the error points at the source token for none and at the third token for
        // too many.
        switch (tokens.Count)
        {
            case 0:
                throw new CssParseException(SourceToken);
            case 1:
                list.Add(new RestLeftDeclaration(SourceToken, new TokenReader[] { tokens[0] }));
                list.Add(new RestRightDeclaration(SourceToken, new TokenReader[] { tokens[0] }));
                break;
            case 2:
                list.Add(new RestLeftDeclaration(SourceToken, new TokenReader[] { tokens[0] }));
                list.Add(new RestRightDeclaration(SourceToken, new TokenReader[] { tokens[1] }));
                break;
            default:
                throw new CssParseException(tokens[2]);
        }
        // The same list passed in is returned with the two declarations appended.
        return list;
    }

    protected override DeclarationList CreateDefaults()
    {
        var l = new DeclarationList();
        l.Add(RestLeftDeclaration.CreateInitialValue());
        l.Add(RestRightDeclaration.CreateInitialValue());
        return l;
    }

    protected override TypedProperty<CommaSeparatedList> CreateEmpty()
    {
        return new RestProperty();
    }
}
