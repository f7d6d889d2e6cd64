/*
 * Expands a border-style shorthand of one to four values into top, bottom, left and right
 * declarations. Each one is built from a single token and the shared declaration component. Sides
 * follow the usual CSS box order of top, right, bottom, left, and any missing side copies its
 * opposite. It also supplies default per-side declarations and an empty instance for the shorthand
 * base class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Values;

internal class BorderStyleProperty : ShorthandProperty
{
    internal BorderStyleProperty(TokenReader component, IList<TokenReader> components)
        : base(PropertyType.BorderStyle, component, components)
    {
    }

    private BorderStyleProperty()
    {
    }

    protected override PropertyList ParseSides(IList<TokenReader> tokens, PropertyList properties)
    {
        // Four values are ordered top, right, bottom, left. For "solid dashed dotted double",
        // right gets dashed (index 1) and left gets double (index 3), even though the Add calls
        // run top, bottom, left, right.
        if (tokens.Count == 4)
        {
            properties.Add(new BorderTopDeclaration(GetComponent(), new TokenReader[] { tokens[0] }));
            properties.Add(new BorderBottomDeclaration(GetComponent(), new TokenReader[] { tokens[2] }));
            properties.Add(new BorderLeftDeclaration(GetComponent(), new TokenReader[] { tokens[3] }));
            properties.Add(new BorderRightDeclaration(GetComponent(), new TokenReader[] { tokens[1] }));
        }
        else if (tokens.Count == 3)
        {
            // With three values the middle one serves both horizontal sides: "solid dashed dotted"
            // gives top solid, left and right dashed, bottom dotted.
            properties.Add(new BorderTopDeclaration(GetComponent(), new TokenReader[] { tokens[0] }));
            properties.Add(new BorderBottomDeclaration(GetComponent(), new TokenReader[] { tokens[2] }));
            properties.Add(new BorderLeftDeclaration(GetComponent(), new TokenReader[] { tokens[1] }));
            properties.Add(new BorderRightDeclaration(GetComponent(), new TokenReader[] { tokens[1] }));
        }
        else if (tokens.Count == 2)
        {
            // Two values pair the vertical and horizontal sides: index 0 goes to top and bottom,
            // index 1 to left and right.
            properties.Add(new BorderTopDeclaration(GetComponent(), new TokenReader[] { tokens[0] }));
            properties.Add(new BorderBottomDeclaration(GetComponent(), new TokenReader[] { tokens[0] }));
            properties.Add(new BorderLeftDeclaration(GetComponent(), new TokenReader[] { tokens[1] }));
            properties.Add(new BorderRightDeclaration(GetComponent(), new TokenReader[] { tokens[1] }));
        }
        else if (tokens.Count == 1)
        {
            properties.Add(new BorderTopDeclaration(GetComponent(), new TokenReader[] { tokens[0] }));
            properties.Add(new BorderBottomDeclaration(GetComponent(), new TokenReader[] { tokens[0] }));
            properties.Add(new BorderLeftDeclaration(GetComponent(), new TokenReader[] { tokens[0] }));
            properties.Add(new BorderRightDeclaration(GetComponent(), new TokenReader[] { tokens[0] }));
        }
        else
        {
            // Zero values, or more than four, cannot be mapped onto sides, so the declaration is
            // rejected.
            throw new CssParseException(GetComponent());
        }
        return properties;
    }

    protected override PropertyList CreateSubProperties()
    {
        return new PropertyList()
        {
            BorderTopDeclaration.CreateDefault(),
            BorderBottomDeclaration.CreateDefault(),
            BorderLeftDeclaration.CreateDefault(),
            BorderRightDeclaration.CreateDefault()
        };
    }

    protected override TypedStyleProperty<DeclarationListText> CreateEmpty()
    {
        return new BorderStyleProperty();
    }
}
