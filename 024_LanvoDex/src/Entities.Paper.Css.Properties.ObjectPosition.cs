/*
 * Holds the object-position property as an ObjectPositionValue. The fromTerms override rejects an
 * empty term list and otherwise hands the whole list to ObjectPositionValue. The default instance
 * wraps ObjectPositionValue.Initial.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents object-position property.
/// </summary>
internal class ObjectPositionProperty : CssPropertyBase<ObjectPositionValue>
{
    internal ObjectPositionProperty(CssTerm term, IList<CssTerm> specificityStack)
        : base(PropertyType.ObjectPosition, term, specificityStack)
    {
    }

    private ObjectPositionProperty()
    {
    }

    internal ObjectPositionProperty(ObjectPositionValue value)
        : base(PropertyType.ObjectPosition, value)
    {
    }

    /// <summary>
    /// Passes every term to ObjectPositionValue unchanged, and does no per-token checking here.
    /// </summary>
    internal override ObjectPositionValue fromTerms(IList<CssTerm> sequence)
    {
        // With no terms there is no token to report, so the error uses the property's own context.
        if (sequence.Count == 0)
        {
            throw new CssParseException(MainContext);
        }

        return new ObjectPositionValue(sequence);
    }

    protected override CssPropertyBase<ObjectPositionValue> CreateEmptyTypedProperty()
    {
        return new ObjectPositionProperty();
    }

    /// <summary>
    /// Each call builds a new property, although it holds the shared ObjectPositionValue.Initial
    /// value.
    /// </summary>
    public static ObjectPositionProperty CreateDefault()
    {
        return new ObjectPositionProperty(ObjectPositionValue.Initial);
    }
}
