/*
 * Builds a System.Drawing GraphicsPath by visiting a path tree. Entering the root node creates the
 * path with the root's fill mode, so it must be entered before any other node, because the others
 * append to that path. Each figure starts a new subpath and is closed on exit when marked closed.
 * Polyline, Bezier-list, arc and single-Bezier nodes add their segments.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

internal class GraphicsPathVisitor : sprẸ {
	[SpecialName]
	public GraphicsPath Path() {
		return this.path;
	}

	public override void Enter(sprḖ A_0) {
		this.path = new GraphicsPath(A_0.FillMode());
	}

	public override void Enter(PathFigure2 A_0) {
		this.path.StartFigure();
	}

	public override void Exit(PathFigure2 A_0) {
		if (A_0.IsClosed) {
			this.path.CloseFigure();
		}
	}

	public override void Enter(Polyline A_0) {
		PathFigure2 figure = A_0.dfg() as PathFigure2;
		ArrayList points = A_0.Points;
		_ = figure.StartPoint;
		if (points != null && points.Count > 0) {
			PointF start = figure.StartPoint;
			// If the first point differs from the figure's start and an owner is set, the start
			// point is inserted into the node's own Points list, which changes that list in place.
			if (!start.Equals(points[0]) && this.Owner != null) {
				points.Insert(0, figure.StartPoint);
			}
		}
		PointF[] array = points.ToArray(typeof(PointF)) as PointF[];
		this.path.AddLines(array);
	}

	public override void Enter(ElementList4 A_0) {
		foreach (QuadPoints quad in A_0.Items()) {
			this.path.AddBezier(quad.GetFirstPoint(), quad.GetSecondPoint(), quad.GetThirdPoint(), quad.GetFourthPoint());
		}
	}

	public override void Enter(ArcElement A_0) {
		this.path.AddArc(A_0.Center().X, A_0.Center().Y, A_0.Radius().Width, A_0.Radius().Height, A_0.StartAngle(), A_0.SweepAngle());
	}

	public override void Enter(QuadElement A_0) {
		this.path.AddBezier(A_0.Points.Start, A_0.Points.Control1, A_0.Points.Control2, A_0.Points.End);
	}

	private GraphicsPath path;
}
