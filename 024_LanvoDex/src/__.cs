/// <summary>
/// Holds two small layout types. One is a bounds filter that multiplies a size by a scale factor
/// and keeps the position. The other is a state that maps a stored text value to bounds by parsing
/// it, and yields empty bounds when the text is empty.
/// </summary>
internal class ScaleFilter : BoundsFilter
{
    public override LayoutBounds ScaleBounds(LayoutBounds bounds)
    {
        BoundsBuilder builder = new BoundsBuilder(bounds);
        // Only the size changes, so for example a factor of 2 doubles width and height around the
        // same position.
        builder.Size = builder.Size * Scale.Factor;
        return new LayoutBounds(bounds.Position, builder.Result);
    }

    protected override BoundsFilter Clone()
    {
        return new ScaleFilter();
    }

    public ScaleFilter()
    {
    }
}

internal partial class KeyValueState : ResolvableState
{
    public string Key
    {
        get
        {
            // A null key or value reads back as an empty string, so Resolve and Clone never see
            // null.
            if (key == null)
            {
                key = string.Empty;
            }
            return key;
        }
        set
        {
            key = value;
        }
    }

    public string Value
    {
        get
        {
            if (value == null)
            {
                value = string.Empty;
            }
            return value;
        }
        set
        {
            this.value = value;
        }
    }

    protected override LayoutBounds Resolve(ResolveContext context)
    {
        // An empty value skips the parser and resolves to empty bounds.
        if (Value.Length == 0)
        {
            return LayoutBounds.Empty;
        }
        return ValueFactory.Parse(Value);
    }

    public override ElementState Clone()
    {
        KeyValueState clone = new KeyValueState();
        clone.Key = Key;
        clone.Value = Value;
        // CopyTo carries over the base state after the key and value have been set.
        CopyTo(clone);
        return clone;
    }

    public KeyValueState()
    {
    }
}
