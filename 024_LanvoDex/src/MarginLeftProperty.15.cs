/*
 * Carries a MarginValue for the left margin, taken from tokens through the inherited logic or from
 * a ready value; its default is a fresh zero margin.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class MarginLeftProperty : PropertyBase<MarginValue>
{
    internal MarginLeftProperty(CssToken source, IList<CssToken> args)
        : base(PropertyType.MarginLeft, source, args)
    {
    }

    internal MarginLeftProperty(MarginValue value)
        : base(PropertyType.MarginLeft, value)
    {
    }

    private MarginLeftProperty()
    {
    }

    /// <summary>
    /// Supplies a blank instance whose type and value the private constructor leaves unset.
    /// </summary>
    protected override PropertyBase<MarginValue> CreateEmpty()
    {
        return new MarginLeftProperty();
    }

    public static MarginLeftProperty DefaultInstance
    {
        get
        {
            return new MarginLeftProperty(MarginValue.Zero);
        }
    }
}
