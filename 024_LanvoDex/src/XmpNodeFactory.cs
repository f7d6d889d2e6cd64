/// <summary>
/// Derives from ColorFilterBase; CreateNode returns a fresh instance built with the parameterless
/// constructor.
/// </summary>
internal class XmpNodeFactory : ColorFilterBase {
    public override FilterBase CreateNode() {
        return new XmpNodeFactory();
    }

    public XmpNodeFactory() {
    }
}
