/// <summary>
/// Path action that resolves its target argument to a point, adds a line from the current point to
/// that point, and then makes it the current point for the next action.
/// </summary>
internal class OverlayLabel : ActionNode {
    private ActionArgument target;
    public OverlayLabel() {
    }
    public OverlayLabel(ActionArgument target) {
        this.target = target;
    }
    internal ActionArgument Target {
        get {
            return target;
        }
        set {
            target = value;
        }
    }
    public void Draw(IPathPoint point, PdfPath2 path) {
        System.Drawing.PointF end = point.ResolvePoint(target);
        path.AddLine(point.GetCurrentPoint(), end);
        point.SetCurrentPoint(end);
    }
}
