/// <summary>
/// Adds the settings' shift to the shift read from the color's channel buffer, then rebuilds the
/// color keeping its original alpha unchanged.
/// </summary>
internal class ShiftingTransform : Effect {
    public override Argb Transform(Argb color) {
        ChannelBuffer buffer = new ChannelBuffer(color);
        buffer.SetShift(buffer.GetShift() + GetSettings().GetShift());
        return new Argb(color.GetAlpha(), buffer.GetColor());
    }
    protected override Effect CreateTransform() {
        return new ShiftingTransform();
    }
    public ShiftingTransform() {
    }
}
