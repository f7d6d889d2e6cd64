/*
 * Builds the ObjectPosition property either from tokens or from a ready value. It overrides
 * CreateFromTerms so that term lists become an ObjectPositionValue.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class ObjectPositionProperty
    : ComponentFactory<ObjectPositionValue>
{
    private ObjectPositionProperty()
    {
    }

    internal ObjectPositionProperty(ComponentValue token, IList<ComponentValue> tokens)
        : base(PropertyType.ObjectPosition, token, tokens)
    {
    }

    internal ObjectPositionProperty(ObjectPositionValue value)
        : base(PropertyType.ObjectPosition, value)
    {
    }

    /// <summary>
    /// An empty term list throws a CssParseException at this property's token. Any non-empty list
    /// goes to the ObjectPositionValue constructor unchanged, with no further check here.
    /// </summary>
    internal override ObjectPositionValue CreateFromTerms(IList<ComponentValue> tokens)
    {
        if (tokens.Count == 0)
        {
            throw new CssParseException(this.GetToken());
        }

        return new ObjectPositionValue(tokens);
    }

    protected override ComponentFactory<ObjectPositionValue> CreateInstance()
    {
        return new ObjectPositionProperty();
    }

    public static ObjectPositionProperty CreateDefault()
    {
        return new ObjectPositionProperty(ObjectPositionValue.CreateDefault());
    }
}
