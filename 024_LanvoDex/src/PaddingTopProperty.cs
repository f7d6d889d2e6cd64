using LanvoDex.General.Paper.Css.Model;

using System.Collections.Generic;

/// <summary>
/// A class that parses the css property 'padding-top' the syntax refer to the css spec:"padding-top "http://www.w3.org/TR/CSS2/box.html#propdef-padding-top".
/// padding-top: [ &lt;padding-width&gt; ]
/// </summary>
internal class PaddingTopProperty : PropertyBase<CssValue>
{
    internal PaddingTopProperty(ComponentValue2 source, IList<ComponentValue2> values)
        : base(PropertyType.PaddingTop, source, values)
    {
    }

    internal PaddingTopProperty(CssValue val)
        : base(PropertyType.PaddingTop, val)
    {
    }

    private PaddingTopProperty()
    {
    }

    protected override PropertyBase<CssValue> CreateFactory()
    {
        return new PaddingTopProperty();
    }

    public static PaddingTopProperty Create
    {
        get
        {
            return new PaddingTopProperty(new CssValue(ComponentValue2.Empty, new CssLength(0f, CssUnitType.Number)));
        }
    }
}
