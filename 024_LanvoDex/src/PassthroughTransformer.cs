/// <summary>
/// Runs each color value through a FrameEncoder set to the context's current mode, keeps the
/// input's color space with the encoder's result, and creates new instances of itself when asked.
/// </summary>
internal class PassthroughTransformer : ColorFilter {
    public override ColorValue Transform(ColorValue value) {
        FrameEncoder encoder = new FrameEncoder(value);
        encoder.SetMode(GetContext().GetMode());

        return new ColorValue(value.GetSpace(), encoder.GetResult());
    }

    protected override ColorFilter CreateInstance() {
        return new PassthroughTransformer();
    }

    // constructor
    public PassthroughTransformer() {
    }
}
