/*
 * Conditions that compare a parsed length or number with properties of a layout node, plus a
 * conjunction of two conditions. The width conditions convert their length to pixels and compare
 * it with the viewport width, or with the container width in the container variant, while the
 * count condition compares its value with the device colour depth.
 */
using LanvoDex.Actions;

internal class WidthEqualsCondition : BinaryCondition, ICondition
{
    public WidthEqualsCondition(ComponentValue unit, ComponentValue length)
        : base(unit, length)
    {
    }

    public override bool Identify(LayoutNode adapter)
    {
        return GetLength().GetPixels() == adapter.GetViewportSize().Width;
    }
}

internal class ValueCountCondition : ValueCondition, ICondition
{
    public ValueCountCondition(ComponentValue unit, ComponentValue length)
        : base(unit, length)
    {
        // Negative values are rejected at construction.
        if (GetValue() < 0)
            throw new CssParseException(length);
    }

    /// <summary>
    /// The form without a value stores 0, which Identify treats as matching any positive colour
    /// depth.
    /// </summary>
    public ValueCountCondition(ComponentValue unit)
        : base(unit, 0)
    {
    }

    public override bool Identify(LayoutNode adapter)
    {
        // Zero means any colour depth above zero; for example, a depth of 8 matches the value 0,
        // but a nonzero value matches only an equal depth.
        if (GetValue() == 0)
            return adapter.GetDevice().GetColorDepth() > GetValue();

        return adapter.GetDevice().GetColorDepth() == GetValue();
    }
}

internal class WidthNotExceedsCondition : WidthEqualsCondition
{
    public WidthNotExceedsCondition(ComponentValue unit, ComponentValue length)
        : base(unit, length)
    {
    }
    public override bool Identify(LayoutNode adapter)
    {
        return GetLength().GetPixels() <= adapter.GetViewportSize().Width;
    }
}

internal class WidthAtLeastCondition : WidthEqualsCondition
{
    public WidthAtLeastCondition(ComponentValue unit, ComponentValue length)
        : base(unit, length)
    {
    }

    public override bool Identify(LayoutNode adapter)
    {
        // True when the length in pixels is at or above the viewport width; for example, 600
        // against a width of 480 matches.
        return GetLength().GetPixels() >= adapter.GetViewportSize().Width;
    }
}

internal class ContainerWidthAtLeastCondition : ContainerCondition
{
    public ContainerWidthAtLeastCondition(ComponentValue unit, ComponentValue length)
        : base(unit, length)
    {
    }

    public override bool Identify(LayoutNode adapter)
    {
        // Same comparison as above, but against the container width instead of the viewport.
        return GetLength().GetPixels() >= adapter.GetContainerSize().Width;
    }
}

internal class AndCondition : CompositeCondition, ICondition
{
    public AndCondition(ICondition first, ICondition second)
    {
        this._first = first;
        _second = second;
    }

    public override bool Identify(LayoutNode adapter)
    {
        // The second condition is evaluated only when the first one matches.
        if (_first.Matches(adapter))
            return _second.Matches(adapter);
        return false;
    }

    public override string ToString()
    {
        return _first + PdfNamedAction.DecryptString("", 6) + _second;
    }
}
