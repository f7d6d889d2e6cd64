/*
 * Outlines a twelve-pointed ring inside the bounds, with the inner depth taken from the first
 * placement adjustment over 100000 or from 38541 when there is none. RenderContent then lays text
 * into a box covering the middle 48% of the draw bounds. It shrinks that box, shifts it for
 * alignment and marker offsets, and hands it to GeometryHelper3.mxo.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ClockRingShape: ShapeRenderer3 {
	internal ClockRingShape(Canvas context, float startX, float startY, LayoutItem item): base(context, startX, startY, item) { }
	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
		RectangleF rect = bounds;
		float x = rect.X;
		float y = rect.Y;
		float width = rect.Width;
		float height = rect.Height;
		float innerRadius = 0F;
		if (Shape.placement != null && Shape.placement.kqt.Count > 0) {
			// Both branches reduce to the height: for 200×100, Min gives 100, and for 100×200, Max
			// gives 200. So innerRadius is always height × adjustment / 100000, for example 100 ×
			// 38541 / 100000 = 38.541.
			if (width > height)
				innerRadius = Math.Min(width, height) * Convert.ToSingle(Shape.placement.kqt[0]) / 100000F;
			else
				innerRadius = Math.Max(width, height) * Convert.ToSingle(Shape.placement.kqt[0]) / 100000F;
		} else {
			if (width > height)
				innerRadius = Math.Min(width, height) * 38541F / 100000F;
			else
				innerRadius = Math.Max(width, height) * 38541F / 100000F;
		}
		// With height 100, width 200 and radius 38.541, gap is 11.459 and innerHeight is 77.082,
		// which is twice the radius. innerWidth keeps the bounds' aspect ratio at 154.164.
		float gap = rect.Height / 2F - innerRadius;
		float innerHeight = height - 2F * gap;
		float innerWidth = innerHeight * width / height;
		GraphicsPath path = new GraphicsPath();
		PointF[] points = new PointF[3];
		// The twelve 30-degree steps cover 360 degrees. Each step adds an outer-inner-outer zigzag
		// that ends where the next begins, so the lines join into one continuous run; the path is
		// returned without CloseFigure.
		for (int i = 0; i < 12; ++i) {
			// The sine is negated so that rising angles move upward on a y-down surface. Each
			// coordinate is truncated to a whole number before it becomes a PointF.
			points[0] = (new PointF((float) ((int) (x + width / 2F + Math.Cos(AngleMath.aecy(i * 30)) * width / 2D)), (float) ((int) (y + height / 2F + -Math.Sin(AngleMath.aecy(i * 30)) * height / 2D))));
			points[2] = (new PointF((float) ((int) (x + width / 2F + Math.Cos(AngleMath.aecy((i + 1) * 30)) * width / 2D)), (float) ((int) (y + height / 2F + -Math.Sin(AngleMath.aecy((i + 1) * 30)) * height / 2D))));
			// The inner point sits 15 degrees past the outer one, halfway to the next, on the
			// smaller ellipse.
			points[1] = (new PointF((float) ((int) (x + width / 2F + Math.Cos(AngleMath.aecy(15 + i * 30)) * innerWidth / 2D)), (float) ((int) (y + height / 2F + -Math.Sin(AngleMath.aecy(15 + i * 30)) * innerHeight / 2D))));
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
		}
		return path;
	}
	internal override void RenderContent() {
		RectangleF drawBounds = Shape.ResolveDrawBounds();
		// The text box starts 26% across and 27% down and is 48% of the width and height in size.
		float left = drawBounds.X + drawBounds.Width * 0.26F;
		drawBounds = Shape.ResolveDrawBounds();
		float top = drawBounds.Y + drawBounds.Height * 0.27F;
		drawBounds = Shape.ResolveDrawBounds();
		float textWidth = drawBounds.Width * 0.48F;
		drawBounds = Shape.ResolveDrawBounds();
		RectangleF textBounds = new RectangleF(left, top, textWidth, drawBounds.Height * 0.48F);
		// Unless aiey() reports true, the box shrinks by half of aiff() on every side.
		if (!Shape.PaddingCalc().aiey())
			textBounds.Inflate(-(Shape.PaddingCalc().aiff() / 2F), -(Shape.PaddingCalc().aiff() / 2F));
		float fontOffset = GeometryHelper3.mxo(Shape.Font());
		switch (Shape.Alignment()) {
		case ShapeKind2.Vertical:
		case ShapeKind2.Stacked:
			textBounds.X += fontOffset;
			break;
		case ShapeKind2.Standard:
		case ShapeKind2.Vertical270:
			textBounds.Width -= fontOffset;
			break;
		}
		textBounds.X += (float) Shape.Marker().abpu();
		textBounds.Y += (float) Shape.Marker().abpw();
		GeometryHelper3.mxo(Target, Shape, textBounds, Shape.Text(), Shape.Orientation(), Shape.Font(), Shape.Color(), Shape.Alignment(), Shape.VerticalAlignment());
	}
}
