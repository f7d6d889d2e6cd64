/*
 * Measures the area that a series of drawing calls would cover, without painting anything. Each
 * supported draw override reduces its shape to a few representative points, pads them by half the
 * current pen width and widens four running min/max fields. Points sent through DrawPointWithWidth
 * or DrawPointsWithWidth first go through hym().pmb().pkq(). Text corners are transformed by their
 * own matrix instead. Calls that reset, save or restore state, open or close scopes, or set modes
 * throw, and Bounds() reads the accumulated rectangle at any time.
 */
using System;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class BoundsTrackingRenderer : IMetafileCanvas {
	/// <summary>
	/// The extremes start inverted, at plus or minus float.MaxValue, so that the first tracked
	/// point replaces all four. If nothing has been tracked, Bounds() returns a rectangle whose
	/// left is greater than its right, giving a negative width and height.
	/// </summary>
	private float maxY = -3.4028235e+38f;
	private float minX = 3.4028235e+38f;
	private float maxX = -3.4028235e+38f;
	private float minY = 3.4028235e+38f;

	internal BoundsTrackingRenderer(RenderContext6 context, bool flag) : base(context, flag) { }

	internal RectangleF Bounds() => RectangleF.FromLTRB(this.minX, this.minY, this.maxX, this.maxY);


internal override void DrawText(PointF origin, string text, SizeF[] advances, GdiGraphicsMode graphicsMode, float scaleX, float scaleY) => this.TrackText(origin, text, advances, graphicsMode, scaleX, scaleY);

/// <summary>
/// The colour is ignored; only the position and the half pen width affect the bounds.
/// </summary>
internal override void DrawPointWithPen(PointF point, ColorValue color) => this.DrawPointWithWidth(point, this.GetHalfPenWidth());

internal override void DrawLineFromOrigin(PointF point) {
	float halfWidth = this.GetHalfPenWidth();
	// The segment is tracked by its two end points: whatever hym().pma() returns and the given
	// point. Both are padded by half the pen width.
	this.DrawPointsWithWidth(new PointF[]{this.hym().pma(), point}, halfWidth);
}

internal override void DrawEllipse(RectangleF rect) => this.TrackRectangle(rect);

internal override void DrawRectangleOutline(RectangleF rect) => this.TrackRectangle(rect);

internal override void FillRectangleArea(RectangleF rect) => this.TrackRectangle(rect);

/// <summary>
/// Only the region's own bounding rectangle is tracked. The pen and brush arguments are not read,
/// and the padding still comes from the current pen.
/// </summary>
internal override void FillRegion(RegionObject region, Pen2 pen, Brush2 brush) => this.TrackRectangle(region.Bounds());

internal override void DrawBeziers(PointF[] points) => this.DrawPointsWithWidth(points, this.GetHalfPenWidth());

internal override void DrawPolygon(PointF[] points) => this.DrawPointsWithWidth(points, this.GetHalfPenWidth());

internal override void DrawPolyPolygon(PointF[][] polygons) => this.DrawSubpaths(polygons, this.GetHalfPenWidth());

internal override void DrawPolyline(PointF[] points) => this.DrawPointsWithWidth(points, this.GetHalfPenWidth());

internal override void DrawPolyPolylines(PointF[][] polylines) => this.DrawSubpaths(polylines, this.GetHalfPenWidth());

internal override void DrawPieInRect(RectangleF rect, PointF start, PointF end) => this.TrackArc(rect, start, end);

internal override void OutlineRect(RectangleF rect) => this.TrackRectangle(rect);

internal override void DrawArcInRect(RectangleF rect, PointF start, PointF end) => this.TrackArc(rect, start, end);

internal override void FillArcInRect(RectangleF rect, PointF start, PointF end) => this.TrackArc(rect, start, end);

internal override void DrawRectSized(RectangleF rect, SizeF size) => this.TrackRectangle(rect);

/// <summary>
/// This image call contributes its destination rectangle. The DrawBitmap variant below throws
/// instead.
/// </summary>
internal override void DrawImageRect(RectangleF source, RectangleF destination, byte[] data) => this.TrackRectangle(destination);

internal override void DrawBitmap(RectangleF source, RectangleF destination, TransformMatrix transform, byte[] data) => BoundsTrackingRenderer.ThrowUnsupported();

/// <summary>
/// These state, scope, flush and mode records have no measurable extent here, and each one throws
/// InvalidOperationException rather than being skipped.
/// </summary>
internal override void ResetState() => BoundsTrackingRenderer.ThrowUnsupported();

internal override void SaveState() => BoundsTrackingRenderer.ThrowUnsupported();

internal override void RestoreState() => BoundsTrackingRenderer.ThrowUnsupported();

internal override void BeginScope() => BoundsTrackingRenderer.ThrowUnsupported();

internal override void EndScope() => BoundsTrackingRenderer.ThrowUnsupported();

internal override void Flush() => BoundsTrackingRenderer.ThrowUnsupported();

internal override void CloseFigure() => BoundsTrackingRenderer.ThrowUnsupported();

internal override void SetRegionMode(GdiRegionMode mode) => BoundsTrackingRenderer.ThrowUnsupported();

internal override void SetFillMode(GdiFillMode mode) => BoundsTrackingRenderer.ThrowUnsupported();

	/// <summary>
	/// Anti-aliasing has no effect on the measured extent, so this is deliberately a no-op.
	/// </summary>
	public override void SetAntiAlias(bool enabled) {}

	private static void ThrowUnsupported() => throw new InvalidOperationException(FormatStrings.UnsupportedStateRecordMessage);

	/// <summary>
	/// Builds the text box in local space from (0,0) to its size, maps its four corners through the
	/// matrix built by pla, and tracks them with zero padding. When advances is null, the size
	/// comes from measuring the string.
	/// </summary>
	private void TrackText(PointF origin, string text, SizeF[] advances, GdiGraphicsMode graphicsMode, float scaleX, float scaleY) {
		SizeF size;
		if(advances == null) {
			size = this.hym().pmb().pla(text);
		}
		else {
			size = this.SumSizes(advances);
		}
		TransformMatrix transform = this.hym().pmb().pla(origin, size, graphicsMode, scaleX, scaleY);
		PointF[] array = new PointF[4];
		array[0] = new PointF(0f, 0f);
		array[1] = new PointF(size.Width, 0f);
		array[2] = new PointF(0f, size.Height);
		array[3] = new PointF(size.Width, size.Height);
		PointF[] corners = array;
		// The corners are already mapped by this matrix. That is why DrawSegments is used below,
		// because it skips the pkq() step that DrawPointsWithWidth applies.
		transform.agyn(corners);
		this.DrawSegments(corners, 0f);
	}

	/// <summary>
	/// Adds up the widths and heights of all advances, then adds wcx() to the height. For example,
	/// advances (5,0) and (7,0) give width 12 and height 0 plus wcx(). An empty array gives only
	/// that extra height.
	/// </summary>
	private SizeF SumSizes(SizeF[] sizes) {
		SizeF total = new SizeF(0f, 0f);
		for(int i = 0; i < sizes.Length; i++) {
			total += sizes[i];
		}
		return new SizeF(total.Width, total.Height + this.hym().pmb().pkw().wcx());
	}

	/// <summary>
	/// Only the top-left and bottom-right corners are tracked, each padded by half the pen width.
	/// </summary>
	private void TrackRectangle(RectangleF rect) {
		float halfWidth = this.GetHalfPenWidth();
		this.DrawPointsWithWidth(new PointF[]{new PointF(rect.X, rect.Y), new PointF(rect.X + rect.Width, rect.Y + rect.Height)}, halfWidth);
	}

	/// <summary>
	/// Tracks the arc's start and end points, then adds any midpoints of the bounding rectangle's
	/// edges that lie on the arc between them. The choice depends on which quadrant, relative to
	/// the rectangle's centre, each end point falls in.
	/// </summary>
	private void TrackArc(RectangleF rect, PointF start, PointF end) {
		float halfWidth = this.GetHalfPenWidth();
		this.DrawPointsWithWidth(new PointF[]{start, end}, halfWidth);
		PointF topLeft = new PointF(rect.X, rect.Y);
		PointF bottomRight = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
		PointF center = new PointF((topLeft.X + bottomRight.X) / 2f, (topLeft.Y + bottomRight.Y) / 2f);
		// From here on, start and end are offsets from the centre, used only to pick quadrants.
		// They were already tracked in their original coordinates above.
		start = new PointF(start.X - center.X, start.Y - center.Y);
		end = new PointF(end.X - center.X, end.Y - center.Y);
		int startQuadrant = BoundsTrackingRenderer.GetQuadrant(start);
		int endQuadrant = BoundsTrackingRenderer.GetQuadrant(end);
		// Each start and end quadrant pair adds a fixed set of edge midpoints. For example, start
		// in quadrant 3 and end in quadrant 4 adds only the bottom midpoint (center.X,
		// bottomRight.Y).
		switch(startQuadrant) {
		case 1:
		switch(endQuadrant) {
		case 1:
			// When both points share a quadrant, all four midpoints are added unless end lies on
			// the near side of start in both coordinates. In that case no midpoint is added.
			if(!(end.X < start.X && end.Y < start.Y)) {
				this.DrawPointWithWidth(new PointF(bottomRight.X, center.Y), halfWidth);
				this.DrawPointWithWidth(new PointF(center.X, bottomRight.Y), halfWidth);
				this.DrawPointWithWidth(new PointF(topLeft.X, center.Y), halfWidth);
				this.DrawPointWithWidth(new PointF(center.X, topLeft.Y), halfWidth);
			}
			break;
		default:
			break;
		case 2:
			this.DrawPointWithWidth(new PointF(center.X, topLeft.Y), halfWidth);
			break;
		case 3:
			this.DrawPointWithWidth(new PointF(topLeft.X, center.Y), halfWidth);
			this.DrawPointWithWidth(new PointF(center.X, topLeft.Y), halfWidth);
			break;
		case 4:
			this.DrawPointWithWidth(new PointF(center.X, bottomRight.Y), halfWidth);
			this.DrawPointWithWidth(new PointF(topLeft.X, center.Y), halfWidth);
			this.DrawPointWithWidth(new PointF(center.X, topLeft.Y), halfWidth);
			break;
		}
		break;
		case 2:
		switch(endQuadrant) {
		default:
			break;
		case 1:
			this.DrawPointWithWidth(new PointF(bottomRight.X, center.Y), halfWidth);
			this.DrawPointWithWidth(new PointF(center.X, bottomRight.Y), halfWidth);
			this.DrawPointWithWidth(new PointF(topLeft.X, center.Y), halfWidth);
			break;
		case 2:
			if(!(end.X < start.X && end.Y > start.Y)) {
				this.DrawPointWithWidth(new PointF(center.X, topLeft.Y), halfWidth);
				this.DrawPointWithWidth(new PointF(bottomRight.X, center.Y), halfWidth);
				this.DrawPointWithWidth(new PointF(center.X, bottomRight.Y), halfWidth);
				this.DrawPointWithWidth(new PointF(topLeft.X, center.Y), halfWidth);
			}
			break;
		case 3:
			this.DrawPointWithWidth(new PointF(topLeft.X, center.Y), halfWidth);
			break;
		case 4:
			this.DrawPointWithWidth(new PointF(center.X, bottomRight.Y), halfWidth);
			this.DrawPointWithWidth(new PointF(topLeft.X, center.Y), halfWidth);
			break;
		}
		break;
		case 3:
		switch(endQuadrant) {
		case 1:
			this.DrawPointWithWidth(new PointF(bottomRight.X, center.Y), halfWidth);
			this.DrawPointWithWidth(new PointF(center.X, bottomRight.Y), halfWidth);
			break;
		case 2:
			this.DrawPointWithWidth(new PointF(center.X, topLeft.Y), halfWidth);
			this.DrawPointWithWidth(new PointF(bottomRight.X, center.Y), halfWidth);
			this.DrawPointWithWidth(new PointF(center.X, bottomRight.Y), halfWidth);
			break;
		case 3:
			if(!(end.X > start.X && end.Y > start.Y)) {
				this.DrawPointWithWidth(new PointF(topLeft.X, center.Y), halfWidth);
				this.DrawPointWithWidth(new PointF(center.X, topLeft.Y), halfWidth);
				this.DrawPointWithWidth(new PointF(bottomRight.X, center.Y), halfWidth);
				this.DrawPointWithWidth(new PointF(center.X, bottomRight.Y), halfWidth);
			}
			break;
		case 4:
			this.DrawPointWithWidth(new PointF(center.X, bottomRight.Y), halfWidth);
			break;
		default:
			break;
		}
		break;
		case 4:
		switch(endQuadrant) {
		case 1:
			this.DrawPointWithWidth(new PointF(bottomRight.X, center.Y), halfWidth);
			break;
		case 2:
			this.DrawPointWithWidth(new PointF(center.X, topLeft.Y), halfWidth);
			this.DrawPointWithWidth(new PointF(bottomRight.X, center.Y), halfWidth);
			break;
		case 3:
			this.DrawPointWithWidth(new PointF(topLeft.X, center.Y), halfWidth);
			this.DrawPointWithWidth(new PointF(center.X, topLeft.Y), halfWidth);
			this.DrawPointWithWidth(new PointF(bottomRight.X, center.Y), halfWidth);
			break;
		case 4:
			if(!(end.X > start.X && end.Y < start.Y)) {
				this.DrawPointWithWidth(new PointF(center.X, bottomRight.Y), halfWidth);
				this.DrawPointWithWidth(new PointF(topLeft.X, center.Y), halfWidth);
				this.DrawPointWithWidth(new PointF(center.X, topLeft.Y), halfWidth);
				this.DrawPointWithWidth(new PointF(bottomRight.X, center.Y), halfWidth);
			}
			break;
		default:
			break;
		}
		break;
		default:
		break;
		}
	}

	/// <summary>
	/// The boundaries are split so that each axis belongs to exactly one quadrant. Positive X goes
	/// to 1, positive Y to 2, negative X to 3, and negative Y and the origin itself to 4.
	/// </summary>
	private static int GetQuadrant(PointF point) {
		if(point.X > 0f && point.Y >= 0f) {
			return 1;
		}
		if(point.X <= 0f && point.Y > 0f) {
			return 2;
		}
		if(point.X < 0f && point.Y <= 0f) {
			return 3;
		}
		return 4;
	}

	/// <summary>
	/// Returns half of wbo() from the pen given by pkt(), or 0 when pkt() returns null. For
	/// example, a pen of width 3 pads every point by 1.5.
	/// </summary>
	private float GetHalfPenWidth() => this.hym().pmb().pkt()?.wbo() / 2f ?? (0f);

	internal void DrawPointWithWidth(PointF point, float halfWidth) {
		PointF[] array = new PointF[1];
		array[0] = point;
		this.hym().pmb().pkq().__n6b86b273ff34fce19d6b804e(array);
		// The point is read back from the array after the call, so whatever that call writes into
		// the array is what gets tracked.
		point = array[0];
		this.ExpandBounds(point, halfWidth);
	}

	internal void DrawPointsWithWidth(PointF[] points, float halfWidth) {
		this.hym().pmb().pkq().__n6b86b273ff34fce19d6b804e(points);
		for(int i = 0; i < points.Length; i++) {
			this.ExpandBounds(points[i], halfWidth);
		}
	}

	/// <summary>
	/// Each subpath is handled independently, and an empty subpath adds nothing.
	/// </summary>
	internal void DrawSubpaths(PointF[][] subpaths, float halfWidth) {
		for(int i = 0; i < subpaths.Length; i++) {
			this.DrawPointsWithWidth(subpaths[i], halfWidth);
		}
	}

	/// <summary>
	/// Unlike DrawPointsWithWidth, the points are tracked exactly as given, with no pkq() step.
	/// </summary>
	internal void DrawSegments(PointF[] points, float halfWidth) {
		for(int i = 0; i < points.Length; i++) {
			this.ExpandBounds(points[i], halfWidth);
		}
	}

	/// <summary>
	/// Widens the box to cover a square of side 2·halfWidth around the point. For example, (10,20)
	/// with halfWidth 1.5 covers X 8.5 to 11.5 and Y 18.5 to 21.5.
	/// </summary>
	private void ExpandBounds(PointF point, float halfWidth) {
		this.minX = Math.Min(this.minX, point.X - halfWidth);
		this.minY = Math.Min(this.minY, point.Y - halfWidth);
		this.maxX = Math.Max(this.maxX, point.X + halfWidth);
		this.maxY = Math.Max(this.maxY, point.Y + halfWidth);
	}
}
