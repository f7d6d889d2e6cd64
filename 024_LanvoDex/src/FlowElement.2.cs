internal partial class FlowElement : Element, System.Collections.IEnumerable, System.Collections.IEnumerator {
    /// <summary>
    /// Index -1 marks an element built without a position. Bounds take their location from agli and
    /// their size from aglm; dividing by 1f leaves the size unchanged.
    /// </summary>
    internal FlowElement(ElementSource elementSource) {
        index = -1;
        source = elementSource;
        System.Drawing.SizeF size = elementSource.aglm();
        size.Width /= 1f;
        size.Height /= 1f;
        bounds = new System.Drawing.RectangleF(elementSource.agli(), size);
    }
    /// <summary>
    /// Same as the first constructor, except that the stored index replaces the initial -1.
    /// </summary>
    internal FlowElement(ElementSource elementSource, int elementIndex) {
        index = -1;
        source = elementSource;
        System.Drawing.SizeF size = elementSource.aglm();
        size.Width /= 1f;
        size.Height /= 1f;
        index = elementIndex;
        bounds = new System.Drawing.RectangleF(elementSource.agli(), size);
    }
    /// <summary>
    /// Setting Location moves only the cached bounds. Draw reads its position from the source
    /// again, so the new location does not reach the canvas.
    /// </summary>
    internal override System.Drawing.PointF Location {
        get {
            return bounds.Location;
        }
        set {
            bounds.Location = value;
        }
    }
    internal override System.Drawing.RectangleF Bounds {
        get {
            return bounds;
        }
    }
    internal override string Text {
        get {
            return "";
        }
    }
    /// <summary>
    /// Always reports an empty rectangle, and the setter discards any value it is given.
    /// </summary>
    internal override System.Drawing.RectangleF InnerBounds {
        get {
            return System.Drawing.Rectangle.Empty;
        }
        set {
        }
    }
    internal override float Angle {
        get {
            return 0f;
        }
    }
    /// <summary>
    /// Midpoint of Bounds; for example, bounds at (10, 20) sized 100 by 40 give a center of (60,
    /// 40).
    /// </summary>
    internal override System.Drawing.PointF Center {
        get {
            System.Drawing.RectangleF area = Bounds;
            return new System.Drawing.PointF(area.Width / 2f + Bounds.X, Bounds.Height / 2f + Bounds.Y);
        }
    }
    internal override float Spacing {
        get {
            return 0f;
        }
    }
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle {
        get {
            return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
    }
    internal override string Name {
        get {
            return "";
        }
    }
    internal override float ScaleFactor {
        get {
            return 1f;
        }
    }
    /// <summary>
    /// This element is a leaf, as HasChildren returns false. GetEnumerator, MoveNext, Reset and
    /// Current all throw InvalidOperationException instead of enumerating.
    /// </summary>
    public override System.Collections.IEnumerator GetEnumerator() {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }
    public override bool MoveNext() {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
    }
    public override void Reset() {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
    }
    /// <summary>
    /// Builds a fresh ElementSource from the source's location, size and bytes on each call and
    /// hands it to canvas.igi, so the drawn position ignores changes made through Location.
    /// </summary>
    internal override void Draw(Canvas2 canvas) {
        System.Drawing.SizeF size = source.aglm();
        size.Width /= 1f;
        size.Height /= 1f;
        canvas.igi((ChartComponent)new ElementSource(source.agli(), size, source.aglp()));
    }
    internal override bool HasChildren {
        get {
            return false;
        }
    }
    public override object Current {
        get {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
    }
    /// <summary>
    /// Returns whatever aglp yields for the source, with no copy made here.
    /// </summary>
    public byte[] GetSourceBytes() {
        return source.aglp();
    }
    internal override float Offset {
        get {
            return 0f;
        }
    }
    internal override bool IsVertical {
        get {
            return false;
        }
    }
    internal bool IsSelected {
        get {
            return selected;
        }
        set {
            selected = value;
        }
    }
    /// <summary>
    /// Returns -1 when the element was built with the one-argument constructor.
    /// </summary>
    public int GetIndex() {
        return index;
    }
}
