/// <summary>
/// Bundles one geometry settings object and one style settings object, each created with the
/// context.
/// </summary>
internal class LayoutContext
{
    internal GeometrySettings Geometry = new GeometrySettings();
    internal StyleSettings Styles = new StyleSettings();
    public LayoutContext()
    {

    }
}
