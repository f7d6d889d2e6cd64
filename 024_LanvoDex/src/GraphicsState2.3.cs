/// <summary>
/// Bundles one graphics state: six colour specs (fill, stroke, shadow, highlight, outline,
/// background), a text matrix, a clip path, a font cache and a font set. The constructor allocates
/// every one, and no member reassigns them. Each getter therefore returns the same live, non-null
/// instance every time. Callers change the state by mutating the returned objects, and other
/// holders of the same object see the change.
/// </summary>
internal class GraphicsState2 {
    private ColorSpec fillBrush;
    private ColorSpec strokeBrush;
    private ColorSpec shadowBrush;
    private ColorSpec highlightBrush;
    private ColorSpec outlineBrush;
    private ColorSpec backgroundBrush;
    private TextMatrix textMatrix;
    private ClipPath clipPath;
    private FontCache fontCache;
    private FontSet fontSet;
    public GraphicsState2() {
        fontSet = new FontSet();
        fontCache = new FontCache();
        fillBrush = new ColorSpec();
        strokeBrush = new ColorSpec();
        shadowBrush = new ColorSpec();
        highlightBrush = new ColorSpec();
        outlineBrush = new ColorSpec();
        backgroundBrush = new ColorSpec();
        textMatrix = new TextMatrix();
        clipPath = new ClipPath();
    }
    public FontSet GetFontSet() {
        return fontSet;
    }
    public FontCache GetFontCache() {
        return fontCache;
    }
    public ColorSpec GetFillBrush() {
        return fillBrush;
    }
    public ColorSpec GetStrokeBrush() {
        return strokeBrush;
    }
    public ColorSpec GetShadowBrush() {
        return shadowBrush;
    }
    public ColorSpec GetHighlightBrush() {
        return highlightBrush;
    }
    public ColorSpec GetOutlineBrush() {
        return outlineBrush;
    }
    public ColorSpec GetBackgroundBrush() {
        return backgroundBrush;
    }
    public TextMatrix GetTextMatrix() {
        return textMatrix;
    }
    public ClipPath GetClipPath() {
        return clipPath;
    }
}
