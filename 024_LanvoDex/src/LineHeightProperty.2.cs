/*
 * Holds line height as a LineHeightValue, built from source tokens by the base or from a given
 * value, starting from the normal value. Token handling is left to the base class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

 
class LineHeightProperty : PropertyBase<LineHeightValue>
{
    internal LineHeightProperty(CssToken token, IList<CssToken> values) : base(PropertyType.LineHeight, token, values)
    {
    }

    /// <summary>
    /// Any LineHeightValue can be passed here, not only the normal one the parameter name suggests.
    /// </summary>
    internal LineHeightProperty(LineHeightValue normal) :
        base(PropertyType.LineHeight, normal)
    {
    }

    private LineHeightProperty()
    {
    }

    protected override PropertyBase<LineHeightValue> CreateInstance()
    {
        return new LineHeightProperty();
    }

    public static LineHeightProperty InitialValue()
    {
        return new LineHeightProperty(LineHeightValue.CreateNormal());
    }
}
