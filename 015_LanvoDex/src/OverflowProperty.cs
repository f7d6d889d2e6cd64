/*
 * Expands the overflow shorthand into an OverflowXProperty and an OverflowYProperty built from one
 * or two values, and CreateInitialProperties supplies the initial pair.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OverflowProperty : ShorthandProperty
{
    internal OverflowProperty(TokenReader token, IList<TokenReader> values) : base(PropertyType.OverflowX, token, values)
    {
    }

    private OverflowProperty()
    {
    }

    protected override PropertyList Expand(IList<TokenReader> values, PropertyList properties)
    {
        // A single value is passed whole to both axes.
        if (values.Count == 1)
        {
            properties.Add(new OverflowXProperty(GetToken(), values));
            properties.Add(new OverflowYProperty(GetToken(), values));
            return properties;
        }

        // With three or more values the error points at the third one.
        if (values.Count != 2)
            throw new CssParseException(values[2]);

        var pair = new ValuePair(GetToken(), values);
        // When the pair reports both values the same, its single value is given to both axes;
        // otherwise the first value goes to x and the second to y.
        if (pair.IsSame())
        {
            properties.Add(new OverflowXProperty(GetToken(), new[] { pair.GetValue() }));
            properties.Add(new OverflowYProperty(GetToken(), new[] { pair.GetValue() }));
        }
        else
        {
            properties.Add(new OverflowXProperty(GetToken(), new[] { values[0] }));
            properties.Add(new OverflowYProperty(GetToken(), new[] { values[1] }));
        }
        return properties;
    }

    protected override PropertyList CreateInitialProperties()
    {
        var properties = new PropertyList();
        properties.Add(OverflowXProperty.CreateInitial());
        properties.Add(OverflowYProperty.CreateInitial());
        return properties;
    }

    protected override TypedProperty<ShorthandValue> CreateFactory()
    {
        return new OverflowProperty();
    }
}
