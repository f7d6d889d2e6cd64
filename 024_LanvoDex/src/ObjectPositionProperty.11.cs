/*
 * Binds the object-position property type to an ObjectPositionValue. Unlike the enum-based
 * properties, it overrides createFactory to build that value from the token list itself.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ObjectPositionProperty : CssProperty<ObjectPositionValue>
{
    private ObjectPositionProperty() { }
    internal ObjectPositionProperty(ComponentValue2 token, IList<ComponentValue2> tokenList) : base(PropertyType.ObjectPosition, token, tokenList) { }
    internal ObjectPositionProperty(ObjectPositionValue value) : base(PropertyType.ObjectPosition, value) { }
    /// <summary>
    /// An empty token list throws, pointing at the property's first token. Otherwise the whole list
    /// is passed unchanged to ObjectPositionValue.
    /// </summary>
    internal override ObjectPositionValue createFactory(IList<ComponentValue2> tokenList)
    {
        if (tokenList.Count == 0)
        {
            throw new CssParseException(GetFirstToken());
        }
        return new ObjectPositionValue(tokenList);
    }
    protected override CssProperty<ObjectPositionValue> buildFactoryInstance()
    {
        return new ObjectPositionProperty();
    }

    /// <summary>
    /// Each call builds a new property around ObjectPositionValue's default instance.
    /// </summary>
    public static ObjectPositionProperty CreateDefaultPosition()
    {
        return new ObjectPositionProperty(ObjectPositionValue.CreateDefaultInstance());
    }
}
