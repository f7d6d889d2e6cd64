/// <summary>
/// Produces a new node with the same location, origin and style, but its size multiplied by the
/// settings' scale factor and rounded.
/// </summary>
internal class ODataScale : ODataNodeTransform {
    public override ODataNode Scale(ODataNode value) {
        return new ODataNode(value.Location, value.Origin, value.Style, MathHelper.Round(value.Size * GetSettings().ScaleFactor));
    }

    /// <summary>
    /// Returns a fresh transform of this same scaling kind.
    /// </summary>
    protected override ODataNodeTransform CreateNew() {
        return new ODataScale();
    }
}
