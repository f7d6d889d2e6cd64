/// <summary>
/// Two filters that each turn one FilterColor into a new one: HueRotateFilter shifts the hue by an
/// angle, and OpacityFilter adds a scaled amount to the third component.
/// </summary>
internal class HueRotateFilter : ImageFilter {
    private AngleValue rotation;

    public AngleValue Rotation {
        get {
            return rotation;
        }
        set {
            rotation = value;
        }
    }

    public override FilterColor Apply(FilterColor color) {
        ColorChannel channel = new ColorChannel(color);
        // The rotation is divided by 360 to convert degrees into a fraction of a full turn, so 90
        // adds 0.25 to the hue.
        channel.SetHue(channel.GetHue() + Rotation.GetValue() / 360d);
        // The first component is carried over unchanged from the input color.
        return new FilterColor(color.GetFirst(), channel.ToValues());
    }

    public override FilterBase Clone() {
        HueRotateFilter copy = new HueRotateFilter();
        copy.Rotation = Rotation;
        return copy;
    }

    public HueRotateFilter() {
        rotation = new AngleValue();
    }
}

internal class OpacityFilter : ComponentFilter {
    public override FilterColor Apply(FilterColor color) {
        // The amount is scaled by 255 and rounded before being added to the third component. The
        // other three components pass through unchanged.
        return new FilterColor(color.GetFirst(), color.GetSecond(), color.GetThird() + ColorMath.Round(255d * GetAmount().GetValue()), color.GetFourth());
    }

    protected override ComponentFilter CreateInstance() {
        return new OpacityFilter();
    }

    public OpacityFilter() {
    }
}
