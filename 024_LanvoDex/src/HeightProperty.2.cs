/*
 * Holds a height value as a typed property, built either from a parsed token group or from a ready
 * CssHeightValue. CreateEmpty returns a blank instance through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class HeightProperty : PropertyBase<CssHeightValue>
{
    #region Construct

    internal HeightProperty(ComponentValue2 token, IList<ComponentValue2> group) :
    base(PropertyType.Height, token, group)
    { }

    internal HeightProperty(CssHeightValue value)
        : base(PropertyType.Height, value) { }

    private HeightProperty()
    {
    }

    protected override PropertyBase<CssHeightValue> CreateEmpty()
    {
        return new HeightProperty();
    }

    /// <summary>
    /// Wraps the value from CssHeightValue.CreateDefault() using the value constructor.
    /// </summary>
    public static HeightProperty CreateDefaultHeight()
    {
        return new HeightProperty(CssHeightValue.CreateDefault());
    }
    #endregion
}
