/*
 * Holds a maximum-width length as a typed property, built from a parsed token group or from a
 * ready CssLengthValue. CreateEmpty returns a blank instance through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MaxWidthProperty : PropertyBase<CssLengthValue>
{
    #region Construct

    internal MaxWidthProperty(ComponentValue2 token, IList<ComponentValue2> group) :
    base(PropertyType.MaxWidth, token, group)
    { }

    internal MaxWidthProperty(CssLengthValue value)
        : base(PropertyType.MaxWidth, value) { }

    private MaxWidthProperty()
    {
    }

    protected override PropertyBase<CssLengthValue> CreateEmpty()
    {
        return new MaxWidthProperty();
    }

    /// <summary>
    /// Wraps the value from CssLengthValue.CreateDefault() using the value constructor.
    /// </summary>
    public static MaxWidthProperty CreateDefaultWidth()
    {
        return new MaxWidthProperty(CssLengthValue.CreateDefault());
    }
    #endregion
}
