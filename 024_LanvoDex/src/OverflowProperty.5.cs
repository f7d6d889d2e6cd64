/*
 * Acts as a shorthand that expands one overflow declaration into separate OverflowX and OverflowY
 * declarations. ParseValues adds them to the list it is given, choosing the split by how many
 * terms were written. DefaultDeclarations builds a fresh default pair.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OverflowProperty : ShorthandPropertyBase
{
    internal OverflowProperty(ComponentValue2 term, IList<ComponentValue2> terms)
        : base(PropertyType.OverflowX, term, terms)
    {
    }

    private OverflowProperty()
        : base()
    {
    }

    protected override CssProperty<BorderWidthValue2> Instance()
    {
        return new OverflowProperty();
    }

    protected override DeclarationList ParseValues(IList<ComponentValue2> terms, DeclarationList declarations)
    {
        switch (terms.Count)
        {
            // A single term goes to both axes, so "hidden" sets both x and y to hidden.
            case 1:
                declarations.Add(new OverflowXProperty(GetTerm(), terms));
                declarations.Add(new OverflowYProperty(GetTerm(), terms));
                break;

            case 2:
                var list = new CssTokenReader(GetTerm(), terms);

                // When the reader sees the two terms as one value, that value is copied to both
                // axes. Otherwise the first term goes to x and the second to y; for example,
                // "hidden auto" gives x hidden and y auto.
                if (list.IsSingleValue())
                {
                    declarations.Add(new OverflowXProperty(GetTerm(), new[] { list.Normalized() }));
                    declarations.Add(new OverflowYProperty(GetTerm(), new[] { list.Normalized() }));
                }
                else
                {
                    declarations.Add(new OverflowXProperty(GetTerm(), new[] { terms[0] }));
                    declarations.Add(new OverflowYProperty(GetTerm(), new[] { terms[1] }));
                }
                break;

            // Three or more terms are rejected, and the exception points at the third term.
            default:
                throw new CssParseException(terms[2]);
        }

        return declarations;
    }

    protected override DeclarationList DefaultDeclarations()
    {
        var declarations = new DeclarationList();
        declarations.Add(OverflowXProperty.CreateInitial());
        declarations.Add(OverflowYProperty.CreateDefault());

        return declarations;
    }
}
