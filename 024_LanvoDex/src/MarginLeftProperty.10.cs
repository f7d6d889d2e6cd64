/*
 * Defines the margin-left property over MarginLeftValue and leaves parsing of component values to
 * PropertyBase. CreateInstance returns a blank copy, and Initial builds its default from
 * MarginLeftValue.nxt.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MarginLeftProperty : PropertyBase<MarginLeftValue>
{
    internal MarginLeftProperty(ComponentValue term, IList<ComponentValue> importants)
        : base(PropertyType.MarginLeft, term, importants)
    { }
    internal MarginLeftProperty(MarginLeftValue value)
        : base(PropertyType.MarginLeft, value)
    { }
    /// <summary>
    /// Being private, this constructor is reached only through CreateInstance.
    /// </summary>
    private MarginLeftProperty()
        : base()
    { }

    protected override PropertyBase<MarginLeftValue> CreateInstance()
    {
        return new MarginLeftProperty();
    }

    #region MarginLeft.Inital

    public static MarginLeftProperty Initial()
    {
        return new MarginLeftProperty(MarginLeftValue.nxt());
    }

    #endregion
}
