/// <summary>
/// Holds a CssValue definition and resolves it to a colour for layout. Reading Definition creates a
/// DefaultCssValue the first time it is null, so every method here works on a non-null value.
/// CreateLayoutView turns the colour from GetLayoutFor, computed with the request's colour scheme
/// and opacity, into a ColorFill. Assign copies into the existing definition, and Clone gives the
/// copy a cloned definition rather than sharing it.
/// </summary>
internal class StyleContainer : StyleBase, IStyle
{
    private CssValue definition;

    /// <summary>
    /// 创建新实例
    /// </summary>
    public StyleContainer()
    {
    }

    /// <summary>
    /// 创建新实例
    /// </summary>
    /// <param name="definition"><see cref="CssValue"/></param>
    public StyleContainer(CssValue definition)
    {
        this.definition = definition;
    }

    public CssValue Definition
    {
        get
        {
            if (definition == null)
            {
                definition = new DefaultCssValue();
            }

            return definition;
        }
        set
        {
            definition = value;
        }
    }

    public override IPathSegment CreateLayoutView(LayoutRequest request)
    {
        Color color = GetLayoutFor(request);
        return new ColorFill(color);
    }

    public override void Assign(CssValue value)
    {
        Definition.CopyFrom(value);
    }

    /// <summary>
    /// 创建当前对象的副本
    /// </summary>
    /// <returns><see cref="StyleBase"/></returns>
    public override StyleBase Clone()
    {
        var a = new StyleContainer();
        a.Definition = Definition.Clone();
        return a;
    }

    public override Color GetLayoutFor(LayoutRequest request)
    {
        return Definition.ToColor(request.ColorScheme, request.Opacity);
    }
}
