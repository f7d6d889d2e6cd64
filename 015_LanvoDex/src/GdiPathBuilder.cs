/// <summary>
/// Collects path points in order, each with its point type, for later retrieval as arrays. Points
/// and types sit in two parallel lists that AddPoint always appends to together, so index i of
/// GetPoints matches index i of GetPointTypes. The closed flag is stored separately and is not
/// derived from the points.
/// </summary>
internal class GdiPathBuilder {
    private readonly System.Collections.ArrayList pointTypes;
    private readonly System.Collections.ArrayList points;
    private bool isClosed;
    internal GdiPathBuilder() {
        points = new System.Collections.ArrayList();
        pointTypes = new System.Collections.ArrayList();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsClosed() {
        return isClosed;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void IsClosed(bool value) {
        isClosed = value;
    }
    internal LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPathPointType[] GetPointTypes() {
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPathPointType[] result = new LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPathPointType[pointTypes.Count];
        for (int i = 0; i < pointTypes.Count; i++) {
            // Each boxed list entry is unboxed into a fresh array, so callers get a copy they can
            // modify without affecting the builder.
            result[i] = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPathPointType)pointTypes[i];
        }
        return result;
    }
    internal System.Drawing.PointF[] GetPoints() {
        // Safe to cast because AddPoint is the only writer and it adds only PointF values.
        return (System.Drawing.PointF[])points.ToArray(typeof(System.Drawing.PointF));
    }
    internal void AddPoint(System.Drawing.PointF point, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPathPointType pointType) {
        points.Add(point);
        pointTypes.Add(pointType);
    }
}
