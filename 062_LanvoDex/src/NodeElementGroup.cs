internal partial class NodeElementGroup : ElementGroup2 {
    /// <summary>
    /// Registers this group as the node's owner and takes a one-time snapshot of the node's bounds
    /// into cachedArea.
    /// </summary>
    internal NodeElementGroup(ElementNode A_0) {
        this.source = A_0;
        this.source.SetOwner(this);
        this.cachedArea = this.source.Bounds();
    }

    /// <summary>
    /// After the base drawing, adds an outline of the node's current bounds with a pen in a
    /// predefined color.
    /// </summary>
    internal override void Accept(LayoutCanvas A_0) {
        base.Accept(A_0);
        PathShape shape = PathShape.FromRectangleSegment(Bounds());
        shape.Options(new PenStyle(ArgbColor.PredefinedColor135));
        A_0.Add(shape);
    }

    internal ElementNode Source() {
        return this.source;
    }

    /// <summary>
    /// Read live from the node, so these bounds can differ from the snapshot in cachedArea.
    /// </summary>
    internal override System.Drawing.RectangleF Bounds() {
        return this.source.Bounds();
    }

    internal override System.Drawing.PointF Location() {
        return this.source.Bounds().Location;
    }

    /// <summary>
    /// Ignored, because the position always follows the source node.
    /// </summary>
    internal override void Location(System.Drawing.PointF A_0) {
    }

    internal override bool IsVisible() {
        return false;
    }

    /// <summary>
    /// Returns the snapshot taken at construction or the last value set by Area, not the live
    /// bounds.
    /// </summary>
    internal System.Drawing.RectangleF HasFormattedElements() {
        return this.cachedArea;
    }

    internal void Area(System.Drawing.RectangleF A_0) {
        this.cachedArea = A_0;
    }
}
