/*
 * Defines the break-after property as an enum property over Break, parsed from tokens or given a
 * value directly, with Auto as its default.
 */
using LanvoDex.General.Paper.Css.Model;

internal class BreakAfterProperty : EnumProperty<Break>
{
    internal BreakAfterProperty(ComponentValue2 left, System.Collections.Generic.IList<ComponentValue2> right)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BreakAfter, left, right)
    {
    }

    internal BreakAfterProperty(Break associatedValue) 
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BreakAfter, associatedValue)
    {
    }

    private BreakAfterProperty()
    {
    }

    /// <summary>
    /// The base class uses this blank instance, made with the private constructor.
    /// </summary>
    protected override CssProperty<CssValue2<Break>> CreateInstance()
    {
        return new BreakAfterProperty();
    }

    public static BreakAfterProperty CreateDefault
    {
        get
        {
            return new BreakAfterProperty(LanvoDex.General.Paper.Css.Model.Break.Auto);
        }
    }
}
