/// <summary>
/// Filter that shifts a colour by its Angle divided by 360, and that can produce a new filter
/// holding the same Angle.
/// </summary>
internal class HueRotateFilter : spr᧘ {
    private sprὪ angle;

    public sprὪ Angle {
        get {
            return angle;
        }
        set {
            angle = value;
        }
    }

    public override sprḏ ᜀ(sprḏ color) {
        ps hueColor = new ps(color);
        // An Angle reading 90 adds 0.25 to the value read back from hueColor.
        hueColor.ᜂ(hueColor.ᜂ() + Angle.ᜂ() / 360d);
        return new sprḏ(color.ᜁ(), hueColor.ᜁ());
    }

    public override sprᨫ ᜄ() {
        HueRotateFilter copy = new HueRotateFilter();
        copy.Angle = Angle;
        return copy;
    }

    public HueRotateFilter() {
        angle = new sprὪ();
    }
}
