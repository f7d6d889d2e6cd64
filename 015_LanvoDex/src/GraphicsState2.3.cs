/*
 * Stores a set of graphics-state components, created only through Create or Copy because the
 * constructor is private. Each setter except Font and Name stores its value and then appends the
 * string from PdfNamedAction.b("", key) to ChangeLog. Every assignment therefore adds an entry,
 * even when the value is null or unchanged. Copy keeps most references but wraps Matrix in a new
 * MatrixWrapper and Clip in a new OffsetCache. It finally points the copy at the source's
 * ChangeLog, so later setter calls on either object are logged in one shared list.
 */
using System.Runtime.CompilerServices;
using System.Collections;

internal class GraphicsState2 {
    private FontDescriptor font;
    private CurveOperator fill;
    private NameTable3 stroke;
    private FillOperator lineWidth;
    private MatrixValue matrix;
    private ClipPath clip;
    private CMapTable shading;

    private DashPattern2 dash;
    private HorizontalMetricsTable opacity;
    private NameTable3 cap;
    private JoinStyle join;
    private CffTable miter;
    private ColorOperator rendering;
    private MatrixOperator text;
    private AlphaValue alpha;
    private CmapTable resource;
    /// <summary>
    /// Every instance starts with its own empty list, which Copy later replaces with the source's
    /// list. Because the field is public, callers can also replace or clear it directly.
    /// </summary>
    public System.Collections.ArrayList ChangeLog = new System.Collections.ArrayList();
    private string name;
    private GraphicsState2() {
    }

    public static GraphicsState2 Create() {
        return new GraphicsState2();
    }

    /// <summary>
    /// A null source throws NullReferenceException when the first field is read. Font and name are
    /// not carried over, so the copy starts with both null.
    /// </summary>
    public static GraphicsState2 Copy(GraphicsState2 source) {
        GraphicsState2 copy = new GraphicsState2();
        copy.fill = source.fill;
        copy.stroke = source.stroke;
        copy.lineWidth = source.lineWidth;
        // These two setter calls log into the copy's fresh list, and that list is dropped when
        // ChangeLog is reassigned below. The source's log therefore gains no entries from copying.
        copy.Matrix(new MatrixWrapper(source.Matrix()));
        copy.Clip(new OffsetCache(source.Clip()));
        copy.shading = source.shading;
        copy.dash = source.dash;
        copy.opacity = source.opacity;
        copy.cap = source.cap;
        copy.join = source.join;
        copy.miter = source.miter;
        copy.rendering = source.rendering;
        copy.text = source.text;
        copy.alpha = source.alpha;
        copy.resource = source.resource;
        // Assigned last so that the two entries from the wrapping setters above are not added to
        // the shared log.
        copy.ChangeLog = source.ChangeLog;
        return copy;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FontDescriptor Font() {
        return font;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Font(FontDescriptor value) {
        font = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CurveOperator Fill() {
        return fill;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Fill(CurveOperator value) {
        // Each setter pairs a fixed key with its component. Three setters of the Fill kind in a
        // row add three entries, one per call.
        int key = 3;
        fill = value;
        ChangeLog.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public NameTable3 Stroke() {
        return stroke;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Stroke(NameTable3 value) {
        // Stroke and Opacity both pass key 13 to PdfNamedAction.b, so their log entries come from
        // identical arguments.
        int key = 13;
        stroke = value;
        ChangeLog.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FillOperator LineWidth() {
        return lineWidth;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void LineWidth(FillOperator value) {
        // LineWidth and Alpha both pass key 6, just as Stroke and Opacity share key 13.
        int key = 6;
        lineWidth = value;
        ChangeLog.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ClipPath Clip() {
        return clip;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Clip(ClipPath value) {
        int key = 18;
        clip = value;
        ChangeLog.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public MatrixValue Matrix() {
        return matrix;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Matrix(MatrixValue value) {
        int key = 0;
        matrix = value;
        ChangeLog.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CMapTable Shading() {
        return shading;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Shading(CMapTable value) {
        int key = 17;
        shading = value;
        ChangeLog.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DashPattern2 Dash() {
        return dash;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Dash(DashPattern2 value) {
        int key = 5;
        dash = value;
        ChangeLog.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public HorizontalMetricsTable Opacity() {
        return opacity;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Opacity(HorizontalMetricsTable value) {
        int key = 13;
        opacity = value;
        ChangeLog.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public NameTable3 Cap() {
        return cap;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Cap(NameTable3 value) {
        int key = 7;
        cap = value;
        ChangeLog.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public JoinStyle Join() {
        return join;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Join(JoinStyle value) {
        int key = 12;
        join = value;
        ChangeLog.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CffTable Miter() {
        return miter;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Miter(CffTable value) {
        int key = 4;
        miter = value;
        ChangeLog.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColorOperator Rendering() {
        return rendering;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Rendering(ColorOperator value) {
        int key = 19;
        rendering = value;
        ChangeLog.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public MatrixOperator Text() {
        return text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Text(MatrixOperator value) {
        int key = 10;
        text = value;
        ChangeLog.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public AlphaValue Alpha() {
        return alpha;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Alpha(AlphaValue value) {
        int key = 6;
        alpha = value;
        ChangeLog.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CmapTable Resource() {
        return resource;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Resource(CmapTable value) {
        int key = 2;
        resource = value;
        ChangeLog.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Name() {
        return name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Name(string value) {
        name = value;
    }

}
