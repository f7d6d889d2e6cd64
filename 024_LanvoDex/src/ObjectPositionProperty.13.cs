// ReSharper disable UseObjectOrCollectionInitializer

using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Object-position property whose value is built from the raw token list by ObjectPositionValue.
/// </summary>
internal class ObjectPositionProperty : PropertyBase<ObjectPositionValue>
{
    private ObjectPositionProperty()
    {
    }

    internal ObjectPositionProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.ObjectPosition, token, tokens)
    {
    }

    internal ObjectPositionProperty(ObjectPositionValue value)
        : base(PropertyType.ObjectPosition, value)
    {
    }

    /// <summary>
    /// Rejects an empty token list using the property's own token, then hands the whole list
    /// unchanged to the ObjectPositionValue constructor, which does the actual interpretation. A
    /// single token and several tokens take the same path.
    /// </summary>
    internal override ObjectPositionValue CreateValue(IList<CssToken> tokens)
    {
        if (0 == tokens.Count)
        {
            throw new CssParseException(GetToken());
        }

        return new ObjectPositionValue(tokens);
    }

    /// <summary>
    /// Returns a bare instance from the private parameterless constructor.
    /// </summary>
    protected override PropertyBase<ObjectPositionValue> CreateEmpty()
    {
        return new ObjectPositionProperty();
    }

    /// <summary>
    /// Default is the centered value from ObjectPositionValue.CreateCenter.
    /// </summary>
    public static ObjectPositionProperty CreateDefault()
    {
        return new ObjectPositionProperty(ObjectPositionValue.CreateCenter());
    }
}
