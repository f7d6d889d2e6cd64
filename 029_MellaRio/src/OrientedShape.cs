/*
 * Draws a rectangle with a seven-point pointer leading to a tip outside it, and draws the shape's
 * text over the rectangle's body. The constructor first mirrors the canvas according to FlipMode.
 * CreateBasePath then builds the outline. DrawLabel repeats the same tip and angle calculation to
 * place the text box, then adds its own transforms for FlipMode 2 and 4. Both methods take the tip
 * from two adjustment values in hundred-thousandths of the size, or from built-in defaults, and
 * sort its direction into the same eight sectors bounded by the box diagonal, so a change to one
 * sector test must be made in both.
 */
using System.Windows.Forms;

using System;
using System.Resources;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

/// <summary>
/// Overrides CreateBasePath for the outline and DrawLabel for the text; Shape and Canvas come from
/// the ShapeRenderer7 base constructor.
/// </summary>
internal class OrientedShape : ShapeRenderer7 {
	internal OrientedShape(Canvas canvas, float offsetX, float offsetY, ShapeStyle5 shape) : base(canvas, offsetX, offsetY, shape) { 
		// FlipMode 3 mirrors both axes, 4 mirrors only x and 2 only y, each about the layout
		// bounds so the shape stays inside them; e.g. with mode 4 and width 100, x = 10 maps to
		// -10 + 100 = 90. Any other value leaves the canvas as it is.
		switch (Shape.FlipMode) {
		   case 3:
		      Matrix bothFlip = new Matrix(-1f, 0f, 0f, -1f, Shape.ComputeLayoutBounds.Width, Shape.ComputeLayoutBounds.Height);
		      Canvas.MultiplyTransform(bothFlip);
		      bothFlip.Dispose();
		      break;
		   case 4:
		      Matrix horizontalFlip = new Matrix(-1f, 0f, 0f, 1f, Shape.ComputeLayoutBounds.Width, 0f);
		      Canvas.MultiplyTransform(horizontalFlip);
		      horizontalFlip.Dispose();
		      break;
		   case 2:
		      Matrix verticalFlip = new Matrix(1f, 0f, 0f, -1f, 0f, Shape.ComputeLayoutBounds.Height);
		      Canvas.MultiplyTransform(verticalFlip);
		      verticalFlip.Dispose();
		      break;
		}
	}

	/// <summary>
	/// Builds the outline in rect's coordinates from the tip plus six points around the body and
	/// the pointer's base. The tip is measured from rect's top-left corner as half the size plus
	/// |adjustment| / 100000 of it, so it always lies at least half a width right and half a height
	/// down.
	/// </summary>
	internal override GraphicsPath CreateBasePath(RectangleF rect) {
		GraphicsPath graphicsPath = new GraphicsPath();
		float tipX = 0f;
		float tipY = 0f;
		float adjustX = 0f;
		float adjustY = 0f;
		// Index 0 is the tip, 1 and 6 are the pointer's base on one body edge (at 17 and 42 or at
		// 58 and 83 percent of it), and 2 to 5 are body corners.
		PointF[] array = new PointF[7];
		// With no adjustments, or fewer than two values, the defaults -20473 and 61957 apply; for
		// a 100 x 100 rect they give tipX = 50 + 20.473 = 70.473 and tipY = 50 + 61.957 = 111.957,
		// below the box.
		if (Shape.Adjustments == null) {
			adjustX = -20473f;
			adjustY = 61957f;
			tipX = rect.Width / 2f + rect.Width * Math.Abs(-0.20473f);
			tipY = rect.Height / 2f + rect.Height * Math.Abs(0.61957f);
		} else if (Shape.Adjustments.Values.Count > 1) {
			// The raw values keep their signs for the quadrant test; e.g. 25000 adds a quarter of
			// the width to tipX.
			adjustX = Convert.ToSingle(Shape.Adjustments.Values[0]);
			adjustY = Convert.ToSingle(Shape.Adjustments.Values[1]);
			tipX = rect.Width / 2f + rect.Width * Math.Abs(Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000f);
			tipY = rect.Height / 2f + rect.Height * Math.Abs(Convert.ToSingle(Shape.Adjustments.Values[1]) / 100000f);
			// Only explicit values are tested here: a tip inside the box means no pointer, so a
			// plain rectangle is returned and the sector logic is skipped. The defaults never
			// reach this test, and their tipY lies outside anyway.
			if (tipX <= rect.Width && tipY <= rect.Height) {
				graphicsPath.AddRectangle(rect);
				return graphicsPath;
			}
		} else {
			adjustX = -20473f;
			adjustY = 61957f;
			tipX = rect.Width / 2f + rect.Width * Math.Abs(-0.20473f);
			tipY = rect.Height / 2f + rect.Height * Math.Abs(0.61957f);
		}
		// Angle of rect's diagonal from the vertical in degrees, 45 for a square; every sector
		// bound below is built from it.
		float diagonal = (float)(Math.Atan(rect.Width / rect.Height) * 180.0 / Math.PI);
		float angle = 0f;
		// The signs of the raw adjustments pick the quadrant. The tip values are absolute, so the
		// atan result always lies in 0..90 and is folded into 0..360 here. A zero horizontal
		// adjustment with a positive vertical one counts as the first quadrant; other zero or
		// mixed-sign pairs that match none of the first three tests fall to the last branch
		// (360 - a).
		if (adjustX >= 0f && adjustY > 0f) {
			angle = (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI);
		} else if (adjustX < 0f && adjustY > 0f) {
			angle = 180f - (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI);
		} else if (adjustX < 0f && adjustY < 0f) {
			angle = 180f + (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI);
		} else {
			angle = 360f - (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI);
		}
		// Each range picks the edge that carries the pointer and whether the body is shifted.
		// Tracing the defaults on a 100 x 100 rect: atan(111.957 / 70.473) is about 57.8, and the
		// mixed signs give 180 - 57.8 = 122.2. That lies in 90..135 with tipX inside the width, so
		// the third branch puts the tip at (X + 29.527, Y + 111.957) and the base on the bottom
		// edge at 17 and 42 percent.
		if (angle > 0f && angle <= 90f - diagonal) {
			array[0] = new PointF(rect.X + tipX, rect.Y + tipY);
			array[1] = new PointF(rect.X + rect.Width, rect.Y + rect.Height * 0.83f);
			array[2] = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
			array[3] = new PointF(rect.X, rect.Y + rect.Height);
			array[4] = new PointF(rect.X, rect.Y);
			array[5] = new PointF(rect.X + rect.Width, rect.Y);
			array[6] = new PointF(rect.X + rect.Width, rect.Y + rect.Height * 0.58f);
		} else if (angle > 90f - diagonal && angle < 90f) {
			array[0] = new PointF(rect.X + tipX, rect.Y + tipY);
			array[1] = new PointF(rect.X + rect.Width * 0.58f, rect.Y + rect.Height);
			array[2] = new PointF(rect.X, rect.Y + rect.Height);
			array[3] = new PointF(rect.X, rect.Y);
			array[4] = new PointF(rect.X + rect.Width, rect.Y);
			array[5] = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
			array[6] = new PointF(rect.X + rect.Width * 0.83f, rect.Y + rect.Height);
		} else if (angle > 90f && angle <= 90f + diagonal) {
			// When tipX exceeds the width, the tip stays at rect.X and the body moves right by
			// offsetX = tipX - width, spanning offsetX..tipX. Otherwise the tip's x is mirrored to
			// width - tipX and the body keeps rect's origin.
			if (tipX > rect.Width) {
				float offsetX = tipX - rect.Width;
				array[0] = new PointF(rect.X, tipY + rect.Y);
				array[1] = new PointF(offsetX + 0.17f * rect.Width + rect.X, rect.Height + rect.Y);
				array[2] = new PointF(offsetX + rect.X, rect.Height + rect.Y);
				array[3] = new PointF(offsetX + rect.X, rect.Y);
				array[4] = new PointF(tipX + rect.X, rect.Y);
				array[5] = new PointF(tipX + rect.X, rect.Height + rect.Y);
				array[6] = new PointF(offsetX + 0.42f * rect.Width + rect.X, rect.Height + rect.Y);
			} else {
				array[0] = new PointF(rect.X + rect.Width - tipX, tipY + rect.Y);
				array[1] = new PointF(0.17f * rect.Width + rect.X, rect.Height + rect.Y);
				array[2] = new PointF(rect.X, rect.Height + rect.Y);
				array[3] = new PointF(rect.X, rect.Y);
				array[4] = new PointF(rect.Width + rect.X, rect.Y);
				array[5] = new PointF(rect.Width + rect.X, rect.Height + rect.Y);
				array[6] = new PointF(0.42f * rect.Width + rect.X, rect.Height + rect.Y);
			}
		} else if (angle > 90f + diagonal && angle < 180f) {
			// This sector always moves the body right by tipX - width and hangs the pointer off
			// the body's left edge at 58 and 83 percent of its height.
			float offsetX = tipX - rect.Width;
			array[0] = new PointF(rect.X, tipY + rect.Y);
			array[1] = new PointF(offsetX + rect.X, rect.Height * 0.58f + rect.Y);
			array[2] = new PointF(offsetX + rect.X, rect.Y);
			array[3] = new PointF(tipX + rect.X, rect.Y);
			array[4] = new PointF(tipX + rect.X, rect.Y + rect.Height);
			array[5] = new PointF(offsetX + rect.X, rect.Height + rect.Y);
			array[6] = new PointF(offsetX + rect.X, rect.Height * 0.83f + rect.Y);
		} else if (angle > 180f && angle <= 180f + (90f - diagonal)) {
			// The body moves right by tipX - width. When tipY exceeds the height it also moves
			// down by tipY - height and the tip sits at rect's corner; otherwise the tip's y is
			// mirrored to height - tipY. The pointer's base lies on the left edge.
			if (tipY > rect.Height) {
				float offsetX = tipX - rect.Width;
				float offsetY = tipY - rect.Height;
				array[0] = new PointF(rect.X, rect.Y);
				array[1] = new PointF(offsetX + rect.X, rect.Height * 0.17f + offsetY + rect.Y);
				array[2] = new PointF(offsetX + rect.X, offsetY + rect.Y);
				array[3] = new PointF(tipX + rect.X, offsetY + rect.Y);
				array[4] = new PointF(tipX + rect.X, rect.Y + tipY);
				array[5] = new PointF(offsetX + rect.X, tipY + rect.Y);
				array[6] = new PointF(offsetX + rect.X, rect.Height * 0.42f + offsetY + rect.Y);
			} else {
				float offsetX = tipX - rect.Width;
				array[0] = new PointF(rect.X, rect.Height - tipY + rect.Y);
				array[1] = new PointF(offsetX + rect.X, rect.Height * 0.17f + rect.Y);
				array[2] = new PointF(offsetX + rect.X, rect.Y);
				array[3] = new PointF(tipX + rect.X, rect.Y);
				array[4] = new PointF(tipX + rect.X, rect.Y + rect.Height);
				array[5] = new PointF(offsetX + rect.X, rect.Height + rect.Y);
				array[6] = new PointF(offsetX + rect.X, rect.Height * 0.42f + rect.Y);
			}
		} else if (angle > 180f + (90f - diagonal) && angle < 270f) {
			// The pointer's base sits on the body's top edge, and the body moves down by tipY -
			// height. When tipX exceeds the width the body also moves right and the tip is at
			// rect's top-left corner; otherwise the tip's x is mirrored to width - tipX.
			if (tipX > rect.Width) {
				float offsetX = tipX - rect.Width;
				float offsetY = tipY - rect.Height;
				array[0] = new PointF(rect.X, rect.Y);
				array[1] = new PointF(offsetX + 0.42f * rect.Width + rect.X, offsetY + rect.Y);
				array[2] = new PointF(tipX + rect.X, offsetY + rect.Y);
				array[3] = new PointF(tipX + rect.X, tipY + rect.Y);
				array[4] = new PointF(offsetX + rect.X, rect.Y + tipY);
				array[5] = new PointF(offsetX + rect.X, offsetY + rect.Y);
				array[6] = new PointF(offsetX + 0.17f * rect.Width + rect.X, offsetY + rect.Y);
			} else {
				float offsetY = tipY - rect.Height;
				array[0] = new PointF(rect.X + rect.Width - tipX, rect.Y);
				array[1] = new PointF(0.42f * rect.Width + rect.X, offsetY + rect.Y);
				array[2] = new PointF(rect.Width + rect.X, offsetY + rect.Y);
				array[3] = new PointF(rect.Width + rect.X, tipY + rect.Y);
				array[4] = new PointF(rect.X, rect.Y + tipY);
				array[5] = new PointF(rect.X, offsetY + rect.Y);
				array[6] = new PointF(rect.Width * 0.17f + rect.X, offsetY + rect.Y);
			}
		} else if (angle > 270f && angle <= 270f + diagonal) {
			// The tip lies on rect's top edge at tipX and the body moves down by tipY - height,
			// with the base on its top edge at 58 and 83 percent.
			float offsetY = tipY - rect.Height;
			array[0] = new PointF(rect.X + tipX, rect.Y);
			array[1] = new PointF(0.83f * rect.Width + rect.X, offsetY + rect.Y);
			array[2] = new PointF(rect.Width + rect.X, offsetY + rect.Y);
			array[3] = new PointF(rect.Width + rect.X, tipY + rect.Y);
			array[4] = new PointF(rect.X, rect.Y + tipY);
			array[5] = new PointF(rect.X, offsetY + rect.Y);
			array[6] = new PointF(0.58f * rect.Width + rect.X, offsetY + rect.Y);
		} else if (angle > 270f + diagonal && angle < 360f) {
			// The pointer's base is on the right edge. When tipY exceeds the height the body moves
			// down and the tip stays on rect's top edge; otherwise the tip's y is mirrored to
			// height - tipY and the body keeps rect's origin.
			if (tipY > rect.Height) {
				float offsetY = tipY - rect.Height;
				array[0] = new PointF(rect.X + tipX, rect.Y);
				array[1] = new PointF(rect.Width + rect.X, 0.42f * rect.Height + offsetY + rect.Y);
				array[2] = new PointF(rect.Width + rect.X, tipY + rect.Y);
				array[3] = new PointF(rect.X, tipY + rect.Y);
				array[4] = new PointF(rect.X, rect.Y + offsetY);
				array[5] = new PointF(rect.Width + rect.X, offsetY + rect.Y);
				array[6] = new PointF(rect.Width + rect.X, offsetY + rect.Height * 0.17f + rect.Y);
			} else {
				array[0] = new PointF(rect.X + tipX, rect.Y + rect.Height - tipY);
				array[1] = new PointF(rect.Width + rect.X, 0.42f * rect.Height + rect.Y);
				array[2] = new PointF(rect.Width + rect.X, rect.Height + rect.Y);
				array[3] = new PointF(rect.X, rect.Height + rect.Y);
				array[4] = new PointF(rect.X, rect.Y);
				array[5] = new PointF(rect.Width + rect.X, rect.Y);
				array[6] = new PointF(rect.Width + rect.X, rect.Height * 0.17f + rect.Y);
			}
		}
		graphicsPath.AddPolygon(array);
		// Closing the figure joins the last base point back to the tip.
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	/// <summary>
	/// Repeats CreateBasePath's tip, angle and sector tests using the shape's own width, height and
	/// position. Each sector offsets the text rectangle by the same amounts that move the body in
	/// the outline, so the text sits over the body rather than the pointer.
	/// </summary>
	internal override void DrawLabel() {
		bool tipInside = false;
		float tipX = 0f;
		float tipY = 0f;
		float adjustX = 0f;
		float adjustY = 0f;
		if (Shape.Adjustments == null) {
			adjustX = -20473f;
			adjustY = 61957f;
			tipX = Shape.GetWidth() / 2f + Shape.GetWidth() * Math.Abs(-0.20473f);
			tipY = Shape.GetHeight() / 2f + Shape.GetHeight() * Math.Abs(0.61957f);
		} else if (Shape.Adjustments.Values.Count > 1) {
			adjustX = Convert.ToSingle(Shape.Adjustments.Values[0]);
			adjustY = Convert.ToSingle(Shape.Adjustments.Values[1]);
			tipX = Shape.GetWidth() / 2f + Shape.GetWidth() * Math.Abs(Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000f);
			tipY = Shape.GetHeight() / 2f + Shape.GetHeight() * Math.Abs(Convert.ToSingle(Shape.Adjustments.Values[1]) / 100000f);
			// As in CreateBasePath, a tip inside the box leaves a plain rectangle, so the text box
			// is not shifted.
			tipInside = tipX <= Shape.GetWidth() && tipY <= Shape.GetHeight();
		} else {
			adjustX = -20473f;
			adjustY = 61957f;
			tipX = Shape.GetWidth() / 2f + Shape.GetWidth() * Math.Abs(-0.20473f);
			tipY = Shape.GetHeight() / 2f + Shape.GetHeight() * Math.Abs(0.61957f);
		}
		float diagonal = (float)(Math.Atan(Shape.GetWidth() / Shape.GetHeight()) * 180.0 / Math.PI);
		float angle = 0f;
		if (adjustX >= 0f && adjustY > 0f) {
			angle = (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI);
		} else if (adjustX < 0f && adjustY > 0f) {
			angle = 180f - (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI);
		} else if (adjustX < 0f && adjustY < 0f) {
			angle = 180f + (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI);
		} else {
			angle = 360f - (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI);
		}
		// Sectors that keep the body at the origin use the shape's bounds unchanged; the first two
		// sectors never shift it.
		RectangleF rectangleF = default(RectangleF);
		if (tipInside) {
			rectangleF = Shape.GetBounds();
		} else if (angle > 0f && angle <= 90f - diagonal) {
			rectangleF = Shape.GetBounds();
		} else if (angle > 90f - diagonal && angle < 90f) {
			rectangleF = Shape.GetBounds();
		} else if (angle > 90f && angle <= 90f + diagonal) {
			if (tipX > Shape.GetWidth()) {
				float offsetX = tipX - Shape.GetWidth();
				rectangleF = new RectangleF(Shape.GetLeft() + offsetX, Shape.GetTop(), Shape.GetBounds().Width, Shape.GetBounds().Height);
			} else {
				rectangleF = Shape.GetBounds();
			}
		} else if (angle > 90f + diagonal && angle < 180f) {
			float offsetX = tipX - Shape.GetWidth();
			rectangleF = new RectangleF(Shape.GetLeft() + offsetX, Shape.GetTop(), Shape.GetBounds().Width, Shape.GetBounds().Height);
		} else if (angle > 180f && angle <= 180f + (90f - diagonal)) {
			if (tipY > Shape.GetHeight()) {
				float offsetX = tipX - Shape.GetWidth();
				float offsetY = tipY - Shape.GetHeight();
				rectangleF = new RectangleF(Shape.GetLeft() + offsetX, Shape.GetTop() + offsetY, Shape.GetBounds().Width, Shape.GetBounds().Height);
			} else {
				float offsetX = tipX - Shape.GetWidth();
				rectangleF = new RectangleF(Shape.GetLeft() + offsetX, Shape.GetTop(), Shape.GetBounds().Width, Shape.GetBounds().Height);
			}
		} else if (angle > 180f + (90f - diagonal) && angle < 270f) {
			if (tipX > Shape.GetWidth()) {
				float offsetX = tipX - Shape.GetWidth();
				float offsetY = tipY - Shape.GetHeight();
				rectangleF = new RectangleF(Shape.GetLeft() + offsetX, Shape.GetTop() + offsetY, Shape.GetBounds().Width, Shape.GetBounds().Height);
			} else {
				float offsetY = tipY - Shape.GetHeight();
				rectangleF = new RectangleF(Shape.GetLeft(), Shape.GetTop() + offsetY, Shape.GetBounds().Width, Shape.GetBounds().Height);
			}
		} else if (angle > 270f && angle <= 270f + diagonal) {
			float offsetY = tipY - Shape.GetHeight();
			rectangleF = new RectangleF(Shape.GetLeft(), Shape.GetTop() + offsetY, Shape.GetBounds().Width, Shape.GetBounds().Height);
		} else if (angle > 270f + diagonal && angle < 360f) {
			if (tipY > Shape.GetHeight()) {
				float offsetY = tipY - Shape.GetHeight();
				rectangleF = new RectangleF(Shape.GetLeft(), Shape.GetTop() + offsetY, Shape.GetBounds().Width, Shape.GetBounds().Height);
			} else {
				rectangleF = Shape.GetBounds();
			}
		}
		// Only textBounds is narrowed below. rectangleF keeps the unshrunk, shifted box because
		// the flip transforms further down read its X.
		RectangleF textBounds = rectangleF;
		// Inset by half the line weight on every side so the text stays inside the stroke; e.g.
		// weight 4 takes 2 from each side.
		if (!Shape.GetLine().IsNone()) {
			textBounds.Inflate(-(Shape.GetLine().GetWeight() / 2f), -(Shape.GetLine().GetWeight() / 2f));
		}
		float padding = CapRenderer.MeasureFontPadding(Shape.GetFont());
		// The three vertical kinds move the box right by the font padding, while kind 0 and
		// WordArtVertical take the padding off the width; other kinds are not changed.
		if (Shape.HorizontalAlign == ShapeStyleKind.Vertical270 || Shape.HorizontalAlign == ShapeStyleKind.EastAsianVertical || Shape.HorizontalAlign == ShapeStyleKind.Vertical) {
			textBounds.X += padding;
		} else if (Shape.HorizontalAlign == 0 || Shape.HorizontalAlign == ShapeStyleKind.WordArtVertical) {
			textBounds.Width -= padding;
		}
		// Measures only the first character, with typographic format and an unbounded layout size,
		// and reserves its width on the right only when at least two such widths fit; e.g. width
		// 50 with char width 10 leaves 40.
		if (Shape.GetText() != null && Shape.GetText().Length > 0) {
			string s = Shape.GetText().Substring(0, 1);
			SizeF sizeF;
			using (StringFormat typographic = new StringFormat(StringFormat.GenericTypographic)) {
				sizeF = Canvas.MeasureString(s, Shape.GetFont(), new SizeF(int.MaxValue, int.MaxValue), typographic);
			}
			float charWidth = sizeF.Width;
			if (textBounds.Width > 2f * charWidth) {
				textBounds.Width -= charWidth;
			}
		}
		float insetX = 0f;
		float insetY = 0f;
		// Insets are read only for a shape inside a group (its parent's kind is 0, Group). Otherwise both stay 0 and the box is not
		// moved.
		if (Shape.parent != null && Shape.parent.Kind == 0) {
			ShapeRenderer7.GetTextInset(Shape, out insetX, out insetY);
		}
		textBounds.X -= insetX;
		textBounds.Y -= insetY;
		// For FlipMode 2 a matrix negating both axes is applied, its x translation widened by the
		// text box's horizontal shift, rectangleF.X - GetLeft().
		if (Shape.FlipMode == 2) {
			Matrix textFlip = new Matrix(-1f, 0f, 0f, -1f, Shape.ComputeLayoutBounds.Width + rectangleF.X - Shape.GetLeft(), Shape.ComputeLayoutBounds.Height);
			Canvas.MultiplyTransform(textFlip);
			textFlip.Dispose();
		}
		// For FlipMode 4 the canvas is moved left by the text box's horizontal shift, which is
		// zero when the sector kept the body at the shape's left.
		if (Shape.FlipMode == 4) {
			Matrix textShift = new Matrix(1f, 0f, 0f, 1f, -rectangleF.X + Shape.GetLeft(), 0f);
			Canvas.MultiplyTransform(textShift);
			textShift.Dispose();
		}
		// Draws the text into the narrowed, inset box under the canvas transform as built up
		// above, passing both alignments through.
		CapRenderer.DrawRotatedText(Canvas, Shape, textBounds, Shape.GetText(), Shape.GetTextFormat(), Shape.GetFont(), Shape.GetFontColor(), Shape.HorizontalAlign, Shape.VerticalAlign);
	}
}
