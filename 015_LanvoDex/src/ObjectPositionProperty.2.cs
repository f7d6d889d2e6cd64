/*
 * Object-position property holding an ObjectPositionValue. It overrides value building so that an
 * empty token list fails, and CreateDefault wraps ObjectPositionValue.kts().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class ObjectPositionProperty : PropertyBase<ObjectPositionValue>
{
    private ObjectPositionProperty()
    {
    }

    internal ObjectPositionProperty(CssToken token, IList<CssToken> values) : base(PropertyType.ObjectPosition, token, values)
    {
    }

    internal ObjectPositionProperty(ObjectPositionValue value) : base(PropertyType.ObjectPosition, value)
    {
    }

    /// <summary>
    /// An empty list throws with the owner token. Otherwise every token is passed as is to
    /// ObjectPositionValue, with no checking here of count or type.
    /// </summary>
    internal override ObjectPositionValue BuildValue(IList<CssToken> values)
    {
        if (values.Count == 0)
        {
            throw new CssUnexpectedTokenException(this.GetOwner());
        }
        return new ObjectPositionValue(values);
    }

    protected override PropertyBase<ObjectPositionValue> CreateEmpty()
    {
        return new ObjectPositionProperty();
    }

    public static ObjectPositionProperty CreateDefault()
    {
        return new ObjectPositionProperty(ObjectPositionValue.kts());
    }
}
