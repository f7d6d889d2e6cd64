/*
 * Expands the overflow shorthand into overflow-x and overflow-y declarations. One value is passed
 * whole to both longhands. With two values, either both longhands share the parser's abgw token
 * when abgx is true, or the values are split between x and y. Three or more values raise
 * CssParseException. CreateDefaults supplies each longhand's own default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OverflowProperty : ShorthandPropertyBase
{
    internal OverflowProperty(ComponentValue term, IList<ComponentValue> importants)
        : base(PropertyType.OverflowX, term, importants)
    { }
    private OverflowProperty()
        : base()
    {
    }

    protected override DeclarationList ExpandShorthand(IList<ComponentValue> values, DeclarationList properties)
    {
        // Example: "hidden" gives overflow-x: hidden and overflow-y: hidden, both built from the
        // same list.
        if (values.Count == 1)
        {
            properties.Add(new OverflowXDeclaration(ite(), values));
            properties.Add(new OverflowYDeclaration(ite(), values));
        }
        else if (values.Count == 2)
        {
            PerspectiveParser overflowValueX = new PerspectiveParser(ite(), values);

            // When abgx is true, both longhands get the abgw token. Otherwise, "hidden scroll"
            // gives x hidden and y scroll.
            if (overflowValueX.abgx())
            {
                properties.Add(new OverflowXDeclaration(ite(), new ComponentValue[] { overflowValueX.abgw() }));
                properties.Add(new OverflowYDeclaration(ite(), new ComponentValue[] { overflowValueX.abgw() }));
            }
            else
            {
                properties.Add(new OverflowXDeclaration(ite(), new ComponentValue[] { values[0] }));
                properties.Add(new OverflowYDeclaration(ite(), new ComponentValue[] { values[1] }));
            }
        }
        else
        {
            // The third value is reported as the token that breaks the one- or two-value form.
            throw new CssParseException(values[2]);
        }
        return properties;
    }

    protected override DeclarationList CreateDefaults()
    {
        DeclarationList relatedProperties = new DeclarationList();
        // Both longhand defaults are added, x first and then y.
        relatedProperties.Add(OverflowXDeclaration.ajwy());
        relatedProperties.Add(OverflowYDeclaration.DefaultOverflowY());
        return relatedProperties;
    }

    protected override PropertyBase<FontPropertyValue> CreateInstance()
    {
        return new OverflowProperty();
    }
}
