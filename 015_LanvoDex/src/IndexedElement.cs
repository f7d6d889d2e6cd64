/// <summary>
/// Represents a layout element that carries no text or font data and holds a table mapping content
/// items to integer indices. Its bounds start empty and change only through the Location setter, so
/// width and height stay zero and Center equals Location. Enumerating it walks the index table
/// rather than the element itself. Calling MoveNext, Reset or Current on the element directly
/// throws InvalidOperationException. Accept does nothing, so visitors pass over it.
/// </summary>
internal class IndexedElement : LayoutElement, System.Collections.IEnumerable, System.Collections.IEnumerator {
    private System.Drawing.RectangleF bounds;
    private ElementStyle style;
    /// <summary>
    /// Keys are ContentItem objects and values are their int indices, filled by AddIndex.
    /// </summary>
    private System.Collections.Hashtable indices;

    internal IndexedElement() {
        indices = new System.Collections.Hashtable();
        style = new ElementStyle();
        bounds = System.Drawing.RectangleF.Empty;
    }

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

    internal override float CharacterSpacing {
        get {
            return 0f;
        }
    }

    internal override System.Drawing.PointF Center {
        get {
            System.Drawing.RectangleF area = Bounds;
            // Midpoint of the bounds: X 10, Y 20, width 40 and height 10 give (30, 25).
            return new System.Drawing.PointF(area.Width / 2f + Bounds.X, Bounds.Height / 2f + Bounds.Y);
        }
    }

    internal override float FontSize {
        get {
            return 0f;
        }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle {
        get {
            return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
    }

    internal override string FontName {
        get {
            return "";
        }
    }

    internal override float Scale {
        get {
            return 1f;
        }
    }

    /// <summary>
    /// Returns the Hashtable's enumerator, so a foreach over this element yields DictionaryEntry
    /// pairs of item and index, in no set order.
    /// </summary>
    public override System.Collections.IEnumerator GetEnumerator() {
        return Indices.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        // Forwards the interface call to the overridden member so both call paths behave alike.
        return ((LayoutElement)this).GetEnumerator();
    }

    /// <summary>
    /// The element never acts as its own enumerator; callers must go through GetEnumerator instead.
    /// </summary>
    public override bool MoveNext() {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
    }

    bool System.Collections.IEnumerator.MoveNext() {
        // Forwards to the override above, so it throws as well.
        return ((LayoutElement)this).MoveNext();
    }

    public override void Reset() {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
    }

    void System.Collections.IEnumerator.Reset() {
        ((LayoutElement)this).Reset();
    }

    /// <summary>
    /// Empty body: visiting this element produces no output.
    /// </summary>
    internal override void Accept(LayoutVisitor visitor) {
    }

    /// <summary>
    /// Hashtable.Add throws ArgumentException if the item is already present and
    /// ArgumentNullException if it is null, so each item holds only one index.
    /// </summary>
    internal void AddIndex(ContentItem item, int index) {
        Indices.Add(item, index);
    }

    internal ElementStyle Style {
        get {
            return style;
        }
        set {
            style = value;
        }
    }

    internal override bool IsSpace {
        get {
            return false;
        }
    }

    public override object Current {
        get {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16));
        }
    }

    internal override float Angle {
        get {
            return 0f;
        }
    }

    internal override bool IsVertical {
        get {
            return false;
        }
    }

    internal System.Collections.Hashtable Indices {
        get {
            return indices;
        }
    }
}
