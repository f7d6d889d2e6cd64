/*
 * Declares the outline-offset property, whose CssPerspectiveValue wraps the token a NumberParser
 * reads from the declared values, starting from CssPerspectiveValue.Length.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;


internal class OutlineOffsetProperty : CssProperty<CssPerspectiveValue>
{
    internal OutlineOffsetProperty(CssValue2 source, IList<CssValue2> values) : base(PropertyType.OutlineOffset, source, values)
    {
    }

    private OutlineOffsetProperty(CssPerspectiveValue initial) : base(PropertyType.OutlineOffset, initial)
    {
    }

    private OutlineOffsetProperty() : base()
    {
    }

    internal override CssPerspectiveValue BuildValue(IList<CssValue2> values)
    {
        // The parser is given Source and the declared values, and the token from ReadToEnd is
        // wrapped.
        var stackSource = new NumberParser(Source, values);
        return new CssPerspectiveValue(stackSource.ReadToEnd());
    }

    protected override CssProperty<CssPerspectiveValue> CreateEmpty()
    {
        return new OutlineOffsetProperty();
    }

    /// <summary>
    /// Only this getter can build a valued instance, because that constructor is private; each read
    /// builds a new one.
    /// </summary>
    internal static OutlineOffsetProperty Default
    {
        get { return new OutlineOffsetProperty(CssPerspectiveValue.Length); }
    }
}
