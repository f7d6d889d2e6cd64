/*
 * Shorthand that expands into a CssRestStart and a CssRestEnd declaration, appending both to the
 * list it is given. GetDefaultValues builds the same pair from each side's own default.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

internal class CssRestProperty : CompositeProperty
{
    internal CssRestProperty(CssToken token, IList<CssToken> tokens) : base(PropertyType.Rest, token, tokens)
    {
    }

    private CssRestProperty()
    {
    }

    protected override DeclarationList ParseInto(IList<CssToken> tokens, DeclarationList declarations)
    {
        // A single token is shared by both sides, and two tokens go to start and then end. Zero
        // tokens throw an error reported against the owner. Three or more throw an error reported
        // against the third token, the first one that cannot be used.
        switch (tokens.Count)
        {
            case 0:
                throw new CssUnexpectedTokenException(this.GetOwner());

            case 1:
                declarations.Add(new CssRestStart(this.GetOwner(), new CssToken[] { tokens[0] }));
                declarations.Add(new CssRestEnd(this.GetOwner(), new CssToken[] { tokens[0] }));
                break;

            case 2:
                declarations.Add(new CssRestStart(this.GetOwner(), new CssToken[] { tokens[0] }));
                declarations.Add(new CssRestEnd(this.GetOwner(), new CssToken[] { tokens[1] }));
                break;

            default:
                throw new CssUnexpectedTokenException(tokens[2]);
        }
        return declarations;
    }

    protected override DeclarationList GetDefaultValues()
    {
        DeclarationList declarations = new DeclarationList();
        declarations.Add(CssRestStart.CreateDefault());
        declarations.Add(CssRestEnd.CreateDefault());
        return declarations;
    }

    protected override PropertyBase<PropertyValue> CreateInstance()
    {
        return new CssRestProperty();
    }
}
