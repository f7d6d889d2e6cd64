/*
 * Expands overflow-x into a pair of declarations, a FirstSideDeclaration and an OverflowYProperty.
 * ApplyOverflow picks the terms each one receives from the number of terms given, and adds both to
 * the supplied list, which it returns. CreateDefaults builds a new list holding the pair with both
 * set to Visible.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OverflowXProperty : CssMultiPartProperty
{
    internal OverflowXProperty(CssTerm propertyValue, IList<CssTerm> propertyValues)
        : base(PropertyType.OverflowX, propertyValue, propertyValues)
    {
    }

    private OverflowXProperty()
    {
    }

    protected override DeclarationList ApplyOverflow(IList<CssTerm> propertyValues, DeclarationList set)
    {
        switch (propertyValues.Count)
        {
            // One term: both declarations receive the same list, so they share one value.
            case 1:
                {
                    set.Add(new FirstSideDeclaration(Source(), propertyValues));
                    set.Add(new OverflowYProperty(Source(), propertyValues));
                    break;
                }
            // Two terms, for example hidden scroll: FirstSideDeclaration gets hidden and
            // OverflowYProperty gets scroll. When IsSameValue reports the two terms as equal, each
            // declaration instead gets only the last term.
            case 2:
                {
                    CssTermReader values = new CssTermReader(Source(), propertyValues);
                    if (values.IsSameValue())
                    {
                        set.Add(new FirstSideDeclaration(Source(), new CssTerm[] { values.GetLast() }));
                        set.Add(new OverflowYProperty(Source(), new CssTerm[] { values.GetLast() }));
                    }
                    else
                    {
                        set.Add(new FirstSideDeclaration(Source(), new CssTerm[] { propertyValues[0] }));
                        set.Add(new OverflowYProperty(Source(), new CssTerm[] { propertyValues[1] }));
                    }
                    break;
                }
            // With three or more terms the parse fails, and the exception cites the third term.
            default:
                throw new CssParseException(propertyValues[2]);
        }
        return set;
    }

    protected override DeclarationList CreateDefaults()
    {
        DeclarationList set = new DeclarationList();
        set.Add(FirstSideDeclaration.Visible());
        set.Add(OverflowYProperty.Visible());
        return set;
    }

    protected override CssPropertyBase<AnimationValue> CreateEmpty()
    {
        return new OverflowXProperty();
    }
}
