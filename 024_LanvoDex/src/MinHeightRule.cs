/// <summary>
/// Matches when the length in pixels is at least the Width of the context's device size.
/// </summary>
internal class MinHeightRule : HeightRuleBase {
    public MinHeightRule(ComponentValue feature, ComponentValue value)
        : base(feature, value) {
    }

    public override bool Evaluate(ElementContext context) {
        return GetLength().ToPixels() >= context.GetDeviceSize().Width;
    }
}
