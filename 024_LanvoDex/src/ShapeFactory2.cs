/// <summary>
/// Builds ColorStop values from a surface and a FixedDecimal style, creating a HexColor surface on
/// first read if none was set. CreateShape uses Style as the stop position, while CreateScaledShape
/// takes the position from the caller. Clone copies the surface through GetSource and reuses Style.
/// </summary>
internal class ShapeFactory2 {
    private AxisCollection surface;
    public AxisCollection Surface {
        get {
            if (surface == null) {
                surface = new HexColor();
            }
            return surface;
        }
        set {
            surface = value;
        }
    }
    public FixedDecimal Style {
        get {
            return style;
        }
        set {
            style = value;
        }
    }
    public ShapeFactory2 Clone() {
        ShapeFactory2 copy = new ShapeFactory2();
        copy.Surface = Surface.GetSource();
        copy.Style = Style;
        return copy;
    }
    public ColorStop CreateShape(IThemeResolver resolver, ChartAxis2 axis) {
        return new ColorStop(Surface.Visit(resolver, axis), (float)Style.Value);
    }
    public ColorStop CreateScaledShape(float position, IThemeResolver resolver, ChartAxis2 axis) {
        return new ColorStop(Surface.Visit(resolver, axis), position);
    }
    private FixedDecimal style = new FixedDecimal();
}
