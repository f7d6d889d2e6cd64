/*
 * Builds a Bezier path segment from the renderer's current point through two anchors and moves the
 * current point to the second anchor, so the next segment continues from there.
 */
using System.Drawing;

internal class ConnectorShape : ProcessorBase {
    private Anchor start;
    private Anchor end;

    internal ConnectorShape(Anchor[] points) {
        // A null entry becomes a new default Anchor. An array with fewer than two entries leaves
        // the missing anchors null.
        if (points.Length > 0) {
            if (points[0] != null) {
                Anchor startPoint = points[0];
                this.StartAnchor = startPoint;
            } else {
                this.StartAnchor = new Anchor();
            }
        }
        if (points.Length > 1) {
            if (points[1] != null) {
                Anchor endPoint = points[1];
                this.EndAnchor = endPoint;
            } else {
                this.EndAnchor = new Anchor();
            }
        }
    }

    internal Anchor StartAnchor {
        get {
            return this.start;
        }
        set {
            this.start = value;
        }
    }

    internal Anchor EndAnchor {
        get {
            return this.end;
        }
        set {
            this.end = value;
        }
    }

    public void Draw(RenderContext3 player, PathSegment3 graphics) {
        PointF startPoint = player.ReducePoint(this.StartAnchor);
        PointF endPoint = player.ReducePoint(this.EndAnchor);
        // The three points are the current point, the reduced start anchor and the reduced end
        // anchor, in that order.
        BezierSegment segment = new BezierSegment(player.CurrentPoint(), startPoint, endPoint);
        graphics.AddItem(segment);
        player.CurrentPoint(endPoint);
    }

}
