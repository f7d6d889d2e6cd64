/*
 * Represents the ObjectPosition CSS property, whose value is parsed as a whole into one
 * ObjectPositionValue; CreateDefault builds a new property around ObjectPositionValue.lrx() on
 * each read.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ObjectPositionProperty : CssPropertyGeneric<ObjectPositionValue>
{
    private ObjectPositionProperty() { }

    internal ObjectPositionProperty(CssTerm valueToken, IList<CssTerm> unknownTokens) :
        base(PropertyType.ObjectPosition, valueToken, unknownTokens) { }

    internal ObjectPositionProperty(ObjectPositionValue pos) :
        base(PropertyType.ObjectPosition, pos) { }

    internal override ObjectPositionValue ParseValues(IList<CssTerm> values)
    {
        if (values.Count == 0)
        {
            throw new CssParseException(jea());
        }

        // Any non-empty list passes this check, and its terms go to ObjectPositionValue as one
        // unit rather than as one entry per term.
        return new ObjectPositionValue(values);
    }

    protected override CssPropertyGeneric<ObjectPositionValue> CreateInstance()
    {
        return new ObjectPositionProperty();
    }

    static public ObjectPositionProperty CreateDefault
    {
        get
        {
            return new ObjectPositionProperty(ObjectPositionValue.lrx());
        }
    }
}
