/*
 * Holds an object-position value as a typed property. BuildValue turns a nonempty token list into
 * a CssPositionValue, and CreateEmpty gives a blank instance. A static helper wraps the default
 * position.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ObjectPositionProperty : PropertyBase<CssPositionValue>
{
    #region Constructs
    private ObjectPositionProperty()
    {
    }

    internal ObjectPositionProperty(ComponentValue2 token, IList<ComponentValue2> group):
    base(PropertyType.ObjectPosition, token, group)
    { }

    internal ObjectPositionProperty(CssPositionValue value)
        : base(PropertyType.ObjectPosition, value) { }

    #endregion

    #region Methods

    /// <summary>
    /// Passes the whole token list to CssPositionValue unchanged; only the empty case is checked
    /// here. An empty list throws a TokenException carrying the property's own token.
    /// </summary>
    internal override CssPositionValue BuildValue(IList<ComponentValue2> tokens)
    {
        if (tokens.Count == 0)
        {
            throw new TokenException(GetToken());
        }
        return new CssPositionValue(tokens);
    }

    protected override PropertyBase<CssPositionValue> CreateEmpty()
    {
        return new ObjectPositionProperty();
    }

    #endregion

    #region Properties

    public static ObjectPositionProperty CreateDefaultPosition()
    {
        return new ObjectPositionProperty(CssPositionValue.CreateDefault());
    }
    #endregion
}
