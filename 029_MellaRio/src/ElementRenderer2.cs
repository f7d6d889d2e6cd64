using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net;

/// <summary>
/// Holds no instance state, since every member is static. All data arrives through the Canvas and
/// LayoutItem arguments and the item's own fields such as location, pivot, direction and source.
/// </summary>
internal struct ElementRenderer2
{
	#region Text content

	/// <summary>
	/// Draws the background, border and aligned text of an element.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="item">The element.</param>
	internal static void PaintAlignedContent(Canvas context, LayoutItem item)
	{
		// The fill and border cover the full offset bounds first. The text area worked out next is
		// never larger, so the text is drawn over the fill.
		PaintBackground(context, item);
		RectangleF bounds = item.OffsetBounds();
		// Shrinks the text area by half the border weight on each side, so text keeps clear of the
		// stroke drawn on the edge. A weight of 4 takes 2 off every side, which is 4 off both
		// width and height.
		if (!item.PaddingCalc().IsEmpty())
		{
			bounds.Inflate(-(item.PaddingCalc().Weight() / 2f), -(item.PaddingCalc().Weight() / 2f));
		}

		// The indent depends only on the font. Left and Distributed move the area right without
		// narrowing it, so its right edge moves as well. General and Right narrow it from the
		// right, and any other alignment leaves it unchanged.
		float indent = GeometryHelper3.GetIndent(item.Font());
		if (item.Alignment() == ShapeKind2.Left || item.Alignment() == ShapeKind2.Distributed)
		{
			bounds.X += indent;
		}
		else if (item.Alignment() == ShapeKind2.General || item.Alignment() == ShapeKind2.Right)
		{
			bounds.Width -= indent;
		}

		// Marker Left and Top are added as pure position shifts after padding and indent. Width
		// and height stay as they were.
		bounds.X += (float)item.Marker().Left();
		bounds.Y += (float)item.Marker().Top();
		// Guarantees at least one font line of height, grown equally above and below. Bounds 10
		// tall with a font 16 tall give a shift of 3, so Y moves up 3 and the height becomes 16.
		if (bounds.Height < item.Font().Height)
		{
			float shift = (item.Font().Height - bounds.Height) / 2f;
			bounds = new RectangleF(bounds.X, bounds.Y - shift, bounds.Width, (float)item.Font().Height);
		}
		// Every layout decision is handed to GeometryHelper3.DrawText, together with the item's
		// own orientation, font, color and both alignments.
		GeometryHelper3.DrawText(context, item, bounds, item.Text(), item.Orientation(), item.Font(), item.Color(), item.Alignment(), item.VerticalAlignment());
	}

	/// <summary>
	/// Draws the background, border and text of a label element.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="item">The element.</param>
	internal static void PaintLabeledContent(Canvas context, LayoutItem item)
	{
		PaintBackground(context, item);
		RectangleF bounds = item.OffsetBounds();
		if (!item.PaddingCalc().IsEmpty())
		{
			bounds.Inflate(-(item.PaddingCalc().Weight() / 2f), -(item.PaddingCalc().Weight() / 2f));
		}

		// Here the minimum-height step runs before the indent and marker steps, unlike in
		// PaintAlignedContent. This step changes only Y and Height, and the later ones change only
		// X, Width and an added Y, so both orders give the same rectangle.
		if (bounds.Height < item.Font().Height)
		{
			float shift = (item.Font().Height - bounds.Height) / 2f;
			bounds = new RectangleF(bounds.X, bounds.Y - shift, bounds.Width, (float)item.Font().Height);
		}

		float indent = GeometryHelper3.GetIndent(item.Font());
		if (item.Alignment() == ShapeKind2.Left || item.Alignment() == ShapeKind2.Distributed)
		{
			bounds.X += indent;
		}
		else if (item.Alignment() == ShapeKind2.General || item.Alignment() == ShapeKind2.Right)
		{
			bounds.Width -= indent;
		}

		bounds.X += (float)item.Marker().Left();
		bounds.Y += (float)item.Marker().Top();
		GeometryHelper3.DrawText(context, item, bounds, item.Text(), item.Orientation(), item.Font(), item.Color(), item.Alignment(), item.VerticalAlignment());
	}

	/// <summary>
	/// Draws the text of an element in black, left aligned.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="item">The element.</param>
	internal static void PaintCenteredBox(Canvas context, LayoutItem item)
	{
		// Uses the raw offset bounds, with no background, padding, indent or marker adjustment.
		// Only the minimum-height step below changes them.
		RectangleF bounds = item.OffsetBounds();
		if (bounds.Height < item.Font().Height)
		{
			float shift = (item.Font().Height - bounds.Height) / 2f;
			bounds = new RectangleF(bounds.X, bounds.Y - shift, bounds.Width, (float)item.Font().Height);
		}
		// Fixed horizontal orientation, black color, Left horizontal alignment and Distributed
		// vertical alignment are passed, whatever the item's own settings are.
		GeometryHelper3.DrawText(context, item, bounds, item.Text(), BorderStyle8.Horizontal, item.Font(), Color.Black, ShapeKind2.Left, ShapeKind2.Distributed);
	}

	#endregion

	#region Lines

	/// <summary>
	/// Draws a straight line, shortened at the ends that carry an open arrow.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="item">The element.</param>
	internal static void PaintConnectorLine(Canvas context, LayoutItem item)
	{
		// Empty pen settings mean nothing is drawn at all, and item.location and item.pivot keep
		// their previous values.
		if (item.PaddingCalc().IsEmpty())
			return;

		// Unlike the outline methods, the arrow settings are not cleared before CreatePen here, so
		// the pen is built from them as they are.
		Pen pen = GeometryHelper3.CreatePen(item.PaddingCalc());
		double weight = item.PaddingCalc().Weight();
		// An open arrow at an end pulls that end inward by 0.6 times the line weight. A weight of
		// 5 gives an inset of about 3, and any other arrow kind gives 0.
		double startInset = item.PaddingCalc().BeginArrow() == EdgeKind2.Open ? weight * 0.6f : 0d;
		double endInset = item.PaddingCalc().EndArrow() == EdgeKind2.Open ? weight * 0.6f : 0d;

		// A zero-width item is a vertical line at OffsetX, running from OffsetY to the bottom of
		// the offset bounds. This branch and the horizontal one return before item.location and
		// item.pivot are written.
		if (item.ContentWidth() == 0f)
		{
			PointF start = new PointF(item.OffsetX(), item.OffsetY());
			PointF end = new PointF(item.OffsetX(), item.OffsetBounds().Bottom);
			// Directions 1 and 4 draw top to bottom with the start inset at the top. Any other
			// direction draws from the bottom up, so the start inset comes off the bottom end and
			// the end inset off the top.
			if (item.direction == 1 || item.direction == 4)
			{
				start.Y += (float)startInset;
				end.Y -= (float)endInset;
				context.DrawLine(pen, start, end);
			}
			else
			{
				end.Y -= (float)startInset;
				start.Y += (float)endInset;
				context.DrawLine(pen, end, start);
			}
			return;
		}

		// A zero-height item is a horizontal line. Directions 1 and 2 run left to right, and any
		// other direction runs right to left with the insets swapped to match.
		if (item.ContentHeight() == 0f)
		{
			PointF start = new PointF(item.OffsetX(), item.OffsetY());
			PointF end = new PointF(item.OffsetX() + item.ContentWidth(), item.OffsetY());
			if (item.direction == 1 || item.direction == 2)
			{
				start.X += (float)startInset;
				end.X -= (float)endInset;
				context.DrawLine(pen, start, end);
			}
			else
			{
				end.X -= (float)startInset;
				start.X += (float)endInset;
				context.DrawLine(pen, end, start);
			}
			return;
		}

		// For a diagonal, each inset is split onto the axes along the line. Width 30 and height 40
		// give a length of 50, so a start inset of 3 moves that end 1.8 across and 2.4 along the
		// vertical toward the other end.
		double length = Math.Sqrt(Math.Pow((double)item.ContentWidth(), 2d) + Math.Pow((double)item.ContentHeight(), 2d));
		double startDx = item.ContentWidth() * startInset / length;
		double startDy = item.ContentHeight() * startInset / length;
		double endDx = item.ContentWidth() * endInset / length;
		double endDy = item.ContentHeight() * endInset / length;
		// These are the four corners of the content box. The direction picks which diagonal is
		// drawn and which corner it starts from.
		PointF topLeft = new PointF(item.OffsetX(), item.OffsetY());
		PointF bottomLeft = new PointF(item.OffsetX(), item.OffsetY() + item.ContentHeight());
		PointF bottomRight = new PointF(item.OffsetX() + item.ContentWidth(), item.OffsetY() + item.ContentHeight());
		PointF topRight = new PointF(item.OffsetX() + item.ContentWidth(), item.OffsetY());

		// Direction 1 runs top-left to bottom-right, 2 bottom-left to top-right, 3 bottom-right to
		// top-left, and any other value top-right to bottom-left.
		switch (item.direction)
		{
			case 1:
				topLeft.X += (float)startDx;
				topLeft.Y += (float)startDy;
				bottomRight.X -= (float)endDx;
				bottomRight.Y -= (float)endDy;
				context.DrawLine(pen, topLeft, bottomRight);
				// Stores the shortened endpoints, not the raw corners, so later readers of
				// location and pivot get where the drawn line actually starts and ends.
				item.location = topLeft;
				item.pivot = bottomRight;
				break;
			case 2:
				bottomLeft.X += (float)startDx;
				bottomLeft.Y -= (float)startDy;
				topRight.X -= (float)endDx;
				topRight.Y += (float)endDy;
				context.DrawLine(pen, bottomLeft, topRight);
				item.location = bottomLeft;
				item.pivot = topRight;
				break;
			case 3:
				bottomRight.X -= (float)startDx;
				bottomRight.Y -= (float)startDy;
				topLeft.X += (float)endDx;
				topLeft.Y += (float)endDy;
				context.DrawLine(pen, bottomRight, topLeft);
				item.location = bottomRight;
				item.pivot = topLeft;
				break;
			default:
				topRight.X -= (float)startDx;
				topRight.Y += (float)startDy;
				bottomLeft.X += (float)endDx;
				bottomLeft.Y -= (float)endDy;
				context.DrawLine(pen, topRight, bottomLeft);
				item.location = topRight;
				item.pivot = bottomLeft;
				break;
		}
	}

	/// <summary>
	/// Draws an elbow connector the same way as a straight line.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="item">The element.</param>
	internal static void PaintElbowConnector(Canvas context, LayoutItem item)
	{
		// Also takes on PaintConnectorLine's early return on empty pen settings and its writes to
		// item.location and item.pivot.
		PaintConnectorLine(context, item);
	}

	/// <summary>
	/// Draws the label text and an arrow from the attached point to the label.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="item">The element.</param>
	internal static void PaintArrowLine(Canvas context, LayoutItem item)
	{
		// The text area is the offset bounds less 3 at the left and right and 1 at the top and
		// bottom. The text is black with fixed alignment, whatever the item's own color.
		PaintBackground(context, item);
		RectangleF textBounds = item.OffsetBounds();
		textBounds.Inflate(-3f, -1f);
		GeometryHelper3.DrawText(context, item, textBounds, item.Text(), BorderStyle8.Horizontal, item.Font(), Color.Black, ShapeKind2.Left, ShapeKind2.Distributed);
		// A location equal to PointF.Empty, that is (0, 0), means only the label is drawn.
		if (item.location == PointF.Empty)
			return;

		RectangleF bounds = item.OffsetBounds();
		PointF topLeft = new PointF(bounds.X, bounds.Y);
		PointF topRight = new PointF(bounds.Right, bounds.Y);
		PointF bottomRight = new PointF(bounds.Right, bounds.Bottom);
		Pen pen = GeometryHelper3.CreatePen(item.PaddingCalc());
		// ArrowAnchor on the start cap puts the arrow head at item.location, the first point
		// passed to DrawLine, so the head sits at the attached point and not at the label.
		pen.StartCap = LineCap.ArrowAnchor;

		PointF target;
		// Picks the label corner to aim at: top-left when the point lies left of the label, else
		// bottom-right when it lies below, else top-right. For a label at (100, 50, 80, 20), a
		// point at (40, 10) aims at (100, 50), and a point at (150, 120) aims at (180, 70).
		if (topLeft.X > item.location.X)
		{
			target = topLeft;
		}
		else if (bottomRight.Y < item.location.Y)
		{
			target = bottomRight;
		}
		else
		{
			target = topRight;
		}
		context.DrawLine(pen, item.location, target);
	}

	#endregion

	#region Oval

	/// <summary>
	/// Draws an oval with its fill, border and text.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="item">The element.</param>
	internal static void PaintBorderedFrame(Canvas context, LayoutItem item)
	{
		// Set once a rotated EMF branch has drawn the outline in its own transformed frame. The
		// unrotated outline step further down is then skipped, so the outline is not drawn twice.
		bool borderDrawn = false;
		RectangleF bounds = item.OffsetBounds();

		if (!item.LayoutHandler().IsEmpty())
		{
			// The brush is built from the item's fill settings over its offset bounds and is not
			// disposed in this method.
			Brush brush = GeometryHelper3.CreateBrush(item.LayoutHandler(), item.OffsetBounds());
			// With no rotation, a 0.01-degree rotation is still applied before filling. No
			// transform in this method is saved or restored, so each one stays on the canvas for
			// the outline and text drawn afterwards.
			if (item.Rotation() == 0)
			{
				context.RotateTransform(0.01f);
				context.FillEllipse(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
			}
			else if (context is EmfExporter)
			{
				// For EmfExporter output with a rotation, the exporter's current item picks the
				// layout. A Kind other than 0 rotates about the center of the exporter's width and
				// height, and Kind 0 rotates about the ellipse's own center.
				EmfExporter exporter = (EmfExporter)context;
				int height = exporter.height;
				int width = exporter.width;
				// width and height are ints, so halving them truncates: 101 gives 50.
				float centerX = width / 2;
				float centerY = height / 2;
				float halfWidth = bounds.Width / 2f;
				float halfHeight = bounds.Height / 2f;
				// When the exporter's current item is not a LayoutItem, nothing is filled in this
				// branch.
				if (exporter.currentItem is LayoutItem)
				{
					if ((int)((LayoutItem)exporter.currentItem).Kind() != 0)
					{
						// Moves to the page center, rotates, steps back by half the ellipse size,
						// then fills at the item's own bounds in that rotated frame.
						context.TranslateTransform(centerX, centerY);
						context.RotateTransform((float)item.Rotation());
						context.TranslateTransform(-halfWidth, -halfHeight);
						context.FillEllipse(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
					}
					else
					{
						// Moves the origin to the ellipse center, rotates there, and steps back so
						// the ellipse's top-left is at the origin. For bounds (10, 20, 60, 40),
						// the origin goes to (40, 40), the rotation is applied, and the (-30, -20)
						// step means a rotation of 0 would fill exactly (10, 20, 60, 40).
						context.TranslateTransform(bounds.X, bounds.Y);
						context.TranslateTransform(halfWidth, halfHeight);
						context.RotateTransform((float)item.Rotation());
						context.TranslateTransform(-halfWidth, -halfHeight);
						context.FillEllipse(brush, 0f, 0f, bounds.Width, bounds.Height);
						// The outline is drawn here in the same rotated frame, at the full size,
						// without the half-weight inset used further down. Both arrow ends are set
						// to None first and are not set back afterwards.
						if (!item.PaddingCalc().IsEmpty() && !borderDrawn)
						{
							borderDrawn = true;
							item.PaddingCalc().SetBeginArrow(EdgeKind2.None);
							item.PaddingCalc().SetEndArrow(EdgeKind2.None);
							Pen pen = GeometryHelper3.CreatePen(item.PaddingCalc());
							context.DrawEllipse(pen, 0f, 0f, bounds.Width, bounds.Height);
						}
					}
				}
			}
			else if (context is EmfImageExporter)
			{
				// Uses the same two layouts as the EmfExporter branch, but the page center comes
				// from PageBounds as floats instead of from integer fields.
				EmfImageExporter exporter = (EmfImageExporter)context;
				float pageHeight = exporter.PageBounds().Height;
				float pageWidth = exporter.PageBounds().Width;
				float centerX = pageWidth / 2f;
				float centerY = pageHeight / 2f;
				float halfWidth = bounds.Width / 2f;
				float halfHeight = bounds.Height / 2f;
				if (exporter.currentItem is LayoutItem)
				{
					if ((int)((LayoutItem)exporter.currentItem).Kind() != 0)
					{
						context.TranslateTransform(centerX, centerY);
						context.RotateTransform((float)item.Rotation());
						context.TranslateTransform(-halfWidth, -halfHeight);
						context.FillEllipse(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
					}
					else
					{
						context.TranslateTransform(bounds.X, bounds.Y);
						context.TranslateTransform(halfWidth, halfHeight);
						context.RotateTransform((float)item.Rotation());
						context.TranslateTransform(-halfWidth, -halfHeight);
						context.FillEllipse(brush, 0f, 0f, bounds.Width, bounds.Height);
						if (!item.PaddingCalc().IsEmpty() && !borderDrawn)
						{
							borderDrawn = true;
							item.PaddingCalc().SetBeginArrow(EdgeKind2.None);
							item.PaddingCalc().SetEndArrow(EdgeKind2.None);
							Pen pen = GeometryHelper3.CreatePen(item.PaddingCalc());
							context.DrawEllipse(pen, 0f, 0f, bounds.Width, bounds.Height);
						}
					}
				}
			}
			else
			{
				// Any other canvas rotates about its current origin and then fills at the item's
				// bounds.
				context.RotateTransform((float)item.Rotation());
				context.FillEllipse(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
			}
		}

		// Unrotated outline: the rectangle shrinks by half the weight on each side, so the whole
		// stroke stays inside the offset bounds. A weight of 4 on (0, 0, 100, 50) gives (2, 2, 96,
		// 46).
		if (!item.PaddingCalc().IsEmpty() && !borderDrawn)
		{
			bounds.X += item.PaddingCalc().Weight() / 2f;
			bounds.Y += item.PaddingCalc().Weight() / 2f;
			bounds.Width -= item.PaddingCalc().Weight();
			bounds.Height -= item.PaddingCalc().Weight();
			// The arrow ends are cleared before the pen is made and, unlike in PaintBackground,
			// are left as None on the item.
			item.PaddingCalc().SetBeginArrow(EdgeKind2.None);
			item.PaddingCalc().SetEndArrow(EdgeKind2.None);
			Pen pen = GeometryHelper3.CreatePen(item.PaddingCalc());
			context.DrawEllipse(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
		}

		// The text area starts as the offset bounds less half the border weight. It is then cut
		// down to the rectangle inscribed in the ellipse, so the text stays inside the curve.
		RectangleF textBounds = item.OffsetBounds();
		if (!item.PaddingCalc().IsEmpty())
		{
			textBounds.Inflate(-(item.PaddingCalc().Weight() / 2f), -(item.PaddingCalc().Weight() / 2f));
		}
		textBounds = GetInscribedRectangle(textBounds);
		if (textBounds.Height < item.Font().Height)
		{
			float shift = (item.Font().Height - textBounds.Height) / 2f;
			textBounds = new RectangleF(textBounds.X, textBounds.Y - shift, textBounds.Width, (float)item.Font().Height);
		}

		// The indent is applied to the inscribed rectangle after the minimum-height step, with the
		// same alignment rules as the other text methods.
		float indent = GeometryHelper3.GetIndent(item.Font());
		if (item.Alignment() == ShapeKind2.Left || item.Alignment() == ShapeKind2.Distributed)
		{
			textBounds.X += indent;
		}
		else if (item.Alignment() == ShapeKind2.General || item.Alignment() == ShapeKind2.Right)
		{
			textBounds.Width -= indent;
		}
		GeometryHelper3.DrawText(context, item, textBounds, item.Text(), item.Orientation(), item.Font(), item.Color(), item.Alignment(), item.VerticalAlignment());
	}

	/// <summary>
	/// Gets the rectangle that fits inside the ellipse bounded by the given rectangle.
	/// </summary>
	/// <param name="bounds">The bounds of the ellipse.</param>
	private static RectangleF GetInscribedRectangle(RectangleF bounds)
	{
		float firstRadius;
		float secondRadius;
		bool wide;
		// wide is true only when the width strictly exceeds the height, so a circle takes the else
		// path with both radii equal. firstRadius always holds the smaller half-dimension.
		if (bounds.Width > bounds.Height)
		{
			wide = true;
			firstRadius = bounds.Height / 2f;
			secondRadius = bounds.Width / 2f;
		}
		else
		{
			wide = false;
			firstRadius = bounds.Width / 2f;
			secondRadius = bounds.Height / 2f;
		}

		// Both squares are anchored at the same top-left corner, so each one is centered at that
		// corner plus its own radius. The result takes its horizontal span from the square sized
		// by the half-width and its vertical span from the square sized by the half-height.
		RectangleF first = GetInscribedSquare(firstRadius, bounds.Location);
		RectangleF second = GetInscribedSquare(secondRadius, bounds.Location);
		PointF location = default(PointF);
		SizeF size = default(SizeF);
		if (!wide)
		{
			location.X = first.Left;
			location.Y = second.Top;
			size.Width = first.Width;
			size.Height = second.Height;
		}
		else
		{
			location.X = second.Left;
			location.Y = first.Top;
			size.Width = second.Width;
			size.Height = first.Height;
		}
		// The result is the bounds scaled by cos 45° about their center, so its corners lie on the
		// ellipse. For (0, 0, 200, 100) it is about (29.29, 14.64, 141.42, 70.71), centered at
		// (100, 50).
		return new RectangleF(location, size);
	}

	/// <summary>
	/// Gets the square inside the circle of the given radius whose bounds start at the given point.
	/// </summary>
	/// <param name="radius">The radius.</param>
	/// <param name="origin">The top left corner of the circle's bounds.</param>
	private static RectangleF GetInscribedSquare(float radius, PointF origin)
	{
		// The center is the origin moved by the radius on both axes, as for a circle whose
		// bounding square starts at the origin.
		float centerX = origin.X + radius;
		float centerY = origin.Y + radius;
		// The angle is π/4, so cos and sin are equal and the square's corners lie on the circle,
		// with a side of radius times √2. A radius of 50 gives a side of about 70.71, with left
		// and top about 14.64 in from the origin.
		double angle = 0.7853981633974483;
		float left = (float)(centerX - radius * Math.Cos(angle));
		float top = (float)(centerY - radius * Math.Sin(angle));
		float side = (float)(2f * radius * Math.Cos(angle));
		return new RectangleF(left, top, side, side);
	}

	#endregion

	#region Form controls

	/// <summary>
	/// Draws a group box frame with its caption.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="item">The element.</param>
	internal static void PaintDimensionTag(Canvas context, LayoutItem item)
	{
		// The top edge is drawn in two pieces with a gap for the caption: 8 units before it on the
		// left and the rest of the width after it. The frame and caption are black whatever the
		// item's color.
		float leftGap = 8f;
		float rightGap = 8f;
		Pen pen = new Pen(Color.Black);
		SizeF textSize = context.MeasureString(item.Text(), item.Font());
		RectangleF bounds = new RectangleF(item.OffsetX(), item.OffsetY(), item.ContentWidth(), item.ContentHeight());
		// A caption too wide for the width less both 8-unit gaps is narrowed to fit. Otherwise the
		// right gap grows to fill what the caption leaves: width 100 and a caption 30 wide give a
		// right gap of 62, so the top-right piece ends at X + 38, just after the caption.
		if (textSize.Width + leftGap + rightGap > item.ContentWidth())
		{
			textSize.Width = item.ContentWidth() - leftGap - rightGap;
		}
		else
		{
			rightGap = item.ContentWidth() - leftGap - textSize.Width;
		}

		// Consecutive AddLine calls in one figure are joined end to start, so the open frame runs
		// from the left gap round the left, bottom and right sides to the right gap. The bottom
		// sits one unit up so it stays inside the item.
		GraphicsPath path = new GraphicsPath();
		path.AddLine(bounds.X, bounds.Y, bounds.X + leftGap, bounds.Y);
		path.AddLine(bounds.X, bounds.Y, bounds.X, bounds.Bottom - 1f);
		path.AddLine(bounds.X, bounds.Bottom - 1f, bounds.Right, bounds.Bottom - 1f);
		path.AddLine(bounds.Right, bounds.Bottom - 1f, bounds.Right, bounds.Y);
		path.AddLine(bounds.Right, bounds.Y, bounds.Right - rightGap, bounds.Y);
		context.DrawPath(pen, path);

		// The caption is centered vertically on the top edge and laid out in a rectangle of the
		// width fixed above.
		RectangleF textBounds = new RectangleF(bounds.X + leftGap, bounds.Y - textSize.Height / 2f, textSize.Width, textSize.Height);
		context.DrawString(item.Text(), item.Font(), new SolidBrush(Color.Black), textBounds);
	}

	/// <summary>
	/// Draws a raised button with its text.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="item">The element.</param>
	internal static void PaintBevelFrame(Canvas context, LayoutItem item)
	{
		// Face, shadow, highlight and dark colors come from system colors and fixed white and
		// black, not from the item.
		Color face = Color.FromKnownColor(KnownColor.Control);
		Color shadow = Color.FromKnownColor(KnownColor.ControlDark);
		Color light = Color.White;
		Color dark = Color.Black;
		RectangleF bounds = item.OffsetBounds();
		context.FillRectangle(new SolidBrush(face), bounds.X, bounds.Y, bounds.Width, bounds.Height);

		// The inner shadow runs one unit inside the bottom and right edges. The white top and left
		// lines and the black bottom and right lines are then drawn on the outer boundary.
		GraphicsPath shadowPath = new GraphicsPath();
		shadowPath.AddLine(bounds.X + 1f, bounds.Bottom - 1f, bounds.Right - 1f, bounds.Bottom - 1f);
		shadowPath.AddLine(bounds.Right - 1f, bounds.Y + 1f, bounds.Right - 1f, bounds.Bottom - 1f);
		context.DrawPath(new Pen(shadow), shadowPath);

		GraphicsPath lightPath = new GraphicsPath();
		lightPath.AddLine(bounds.X, bounds.Y, bounds.Right, bounds.Y);
		lightPath.AddLine(bounds.X, bounds.Y, bounds.X, bounds.Bottom);
		context.DrawPath(new Pen(light), lightPath);

		GraphicsPath darkPath = new GraphicsPath();
		darkPath.AddLine(bounds.X, bounds.Bottom, bounds.Right, bounds.Bottom);
		darkPath.AddLine(bounds.Right, bounds.Y, bounds.Right, bounds.Bottom);
		context.DrawPath(new Pen(dark), darkPath);

		// Saves the graphics state, drops any existing clip and clips to the item, so the text
		// cannot spill outside the button. Because ResetClip replaces the outer clip rather than
		// narrowing it, Restore is what brings the earlier clip and transform back.
		GraphicsState state = context.Save();
		context.ResetClip();
		context.SetClip(item.OffsetBounds());
		GeometryHelper3.DrawText(context, item, item.OffsetBounds(), item.Text(), item.Orientation(), item.Font(), item.Color(), item.Alignment(), item.VerticalAlignment());
		context.Restore(state);
	}

	/// <summary>
	/// Draws a check box with its state and caption.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="item">The element.</param>
	internal static void PaintCheckBox(Canvas context, LayoutItem item)
	{
		// The box is 12 units square, 5 in from the left edge and centered vertically, so an item
		// 20 tall puts it 4 below the top.
		RectangleF bounds = new RectangleF(item.OffsetX(), item.OffsetY(), item.ContentWidth(), item.ContentHeight());
		PaintBackground(context, item);
		float margin = 5f;
		float boxSize = 12f;
		RectangleF box = new RectangleF(bounds.X + margin, bounds.Y + (bounds.Height - boxSize) / 2f, boxSize, boxSize);

		// The Mixed state fills the box with a 50% black-on-white hatch, and every other state
		// fills it white.
		if (item.Anchor() != Anchor3.Mixed)
		{
			Brush brush = new SolidBrush(Color.White);
			context.FillRectangle(brush, box.X, box.Y, box.Width, box.Height);
		}
		else
		{
			Brush brush = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.White);
			context.FillRectangle(brush, box.X, box.Y, box.Width, box.Height);
		}

		// The Checked state adds a two-segment tick from (3, 6) down to (5, 8) and up to (7, 4),
		// relative to the box corner.
		if (item.Anchor() == Anchor3.Checked)
		{
			GraphicsPath check = new GraphicsPath();
			check.AddLine(box.X + 3f, box.Y + 6f, box.X + 5f, box.Y + 8f);
			check.AddLine(box.X + 5f, box.Y + 8f, box.X + 7f, box.Y + 4f);
			context.DrawPath(new Pen(Color.Black, 0.5f), check);
		}

		// The box outline is drawn last, so it sits over both the fill and the tick.
		context.DrawRectangle(new Pen(Color.Black, 0.5f), box.X, box.Y, box.Width, box.Height);
		SizeF textSize = context.MeasureString(item.Text(), item.Font());
		// The caption area starts 1 unit right of the box and runs to the item's right edge,
		// centered vertically on the measured text height. The clip cuts long captions off at that
		// edge, and Restore brings back the earlier clip.
		RectangleF textBounds = new RectangleF(box.Right + 1f, bounds.Y + (bounds.Height - textSize.Height) / 2f, bounds.Right - box.Right - 1f, textSize.Height);
		GraphicsState state = context.Save();
		context.ResetClip();
		context.SetClip(textBounds);
		context.DrawString(item.Text(), item.Font(), new SolidBrush(item.Color()), textBounds.Location);
		context.Restore(state);
	}

	/// <summary>
	/// Draws an option button with its state and caption.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="item">The element.</param>
	internal static void PaintRadioButton(Canvas context, LayoutItem item)
	{
		RectangleF bounds = new RectangleF(item.OffsetX(), item.OffsetY(), item.ContentWidth(), item.ContentHeight());
		PaintBackground(context, item);
		float margin = 5f;
		float circleSize = 10f;
		// The circle is 10 units across, 5 in from the left and centered vertically like the check
		// box. Its white interior is inset 1 unit inside the black outline.
		RectangleF circle = new RectangleF(bounds.X + margin, bounds.Y + (bounds.Height - circleSize) / 2f, circleSize, circleSize);
		context.DrawArc(new Pen(Color.Black), circle.X, circle.Y, circle.Width, circle.Height, 0f, 360f);
		Brush brush = new SolidBrush(Color.White);
		context.FillPie(brush, circle.X + 1f, circle.Y + 1f, circle.Width - 2f, circle.Height - 2f, -90f, 450f);
		if (item.Anchor() == Anchor3.Checked)
		{
			// The checked dot is 5 across and sits 2.5 in from the circle's corner, which centers
			// it, since 2.5 + 2.5 = 5, half of 10.
			context.FillPie(new SolidBrush(Color.Black), circle.X + 2.5f, circle.Y + 2.5f, circleSize / 2f, circleSize / 2f, 0f, 360f);
		}

		SizeF textSize = context.MeasureString(item.Text(), item.Font());
		// The caption follows the same placement and clipping as in PaintCheckBox, measured from
		// the circle's right edge.
		RectangleF textBounds = new RectangleF(circle.Right + 1f, bounds.Y + (bounds.Height - textSize.Height) / 2f, bounds.Right - circle.Right - 1f, textSize.Height);
		GraphicsState state = context.Save();
		context.ResetClip();
		context.SetClip(textBounds);
		context.DrawString(item.Text(), item.Font(), new SolidBrush(item.Color()), textBounds.Location);
		context.Restore(state);
	}

	/// <summary>
	/// Draws a list box with its visible items, selection and scroll bar.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="item">The element.</param>
	internal static void PaintListColumn(Canvas context, LayoutItem item)
	{
		RectangleF bounds = item.OffsetBounds();
		// A 14-unit strip on the right is kept for the scroll bar, and the list area is the rest.
		float scrollWidth = 14f;
		RectangleF listBounds = new RectangleF(bounds.X, bounds.Y, bounds.Width - scrollWidth, bounds.Height);
		context.FillRectangle(new SolidBrush(Color.White), listBounds.X, listBounds.Y, listBounds.Width, listBounds.Height);
		// The list border is drawn on the top, left and bottom only. The scroll track closes the
		// right side.
		GraphicsPath border = new GraphicsPath();
		border.AddLine(listBounds.X, listBounds.Y, listBounds.Right, listBounds.Y);
		border.AddLine(listBounds.X, listBounds.Y, listBounds.X, listBounds.Bottom);
		border.AddLine(listBounds.X, listBounds.Bottom, listBounds.Right, listBounds.Bottom);
		context.DrawPath(new Pen(Color.Black), border);

		float lineHeight = context.MeasureString("", item.Font()).Height;
		float top = bounds.Y + 1f;
		// Priority is used as the index of the first visible item. Rows are drawn from it downward
		// until the items run out or the next row's top reaches one unit above the bottom, and a
		// null Items stops the loop at once.
		int index = item.Priority();
		while (item.Items() != null && index < item.Items().Count && top < bounds.Bottom - 1f)
		{
			// Convert.ToString turns each item into its row text, and a null item gives an empty
			// string.
			string text = Convert.ToString(item.Items()[index]);
			RectangleF lineBounds = new RectangleF(bounds.X + 1f, top, listBounds.Width - 2f, lineHeight);
			context.DrawString(text, item.Font(), new SolidBrush(item.Color()), lineBounds);
			// SecondaryItems holds selected indexes, and each one equal to this row's index
			// outlines the row. A duplicate index draws the same outline twice.
			if (item.SecondaryItems() != null)
			{
				foreach (object selected in item.SecondaryItems())
				{
					if (Convert.ToInt16(selected) == index)
					{
						context.DrawRectangle(new Pen(Color.Black), lineBounds.X, lineBounds.Y, lineBounds.Width, lineBounds.Height);
					}
				}
			}
			top += lineHeight;
			index++;
		}

		// lastIndex is the last row drawn, or Priority - 1 when no row was drawn.
		int lastIndex = index - 1;
		// The track spans the full item height beside the list and is filled with a fixed gray one
		// unit taller than the track.
		RectangleF track = new RectangleF(listBounds.Right + 1f, listBounds.Y, scrollWidth, bounds.Height);
		context.FillRectangle(new SolidBrush(Color.FromArgb(212, 208, 200)), track.X, track.Y, track.Width, track.Height + 1f);

		// The up button is 11 units tall and drawn inline in the same raised style
		// PaintScrollButton gives the down button. A 2-by-2 black square sits 5 in from each
		// button's corner.
		RectangleF upButton = new RectangleF(track.X, track.Y, scrollWidth, 11f);
		context.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), upButton.X, upButton.Y, upButton.Width, upButton.Height);
		context.DrawLine(new Pen(Color.White), upButton.X + 1f, upButton.Y + 1f, upButton.X + 1f, upButton.Bottom - 1f);
		context.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), upButton.X + 1f, upButton.Bottom, upButton.Right - 2f, upButton.Bottom);
		context.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), upButton.Right - 1f, upButton.Y + 1f, upButton.Right - 1f, upButton.Bottom - 1f);
		GraphicsPath upEdge = new GraphicsPath();
		upEdge.AddLine(upButton.Right, upButton.Y, upButton.Right, upButton.Bottom);
		upEdge.AddLine(upButton.Right - 1f, upButton.Bottom, upButton.Right, upButton.Bottom);
		context.DrawPath(new Pen(Color.Black), upEdge);
		context.FillRectangle(new SolidBrush(Color.Black), upButton.X + 5f, upButton.Y + 5f, 2f, 2f);

		// The down button takes the bottom 11 units of the track.
		RectangleF downButton = new RectangleF(track.X, track.Bottom - 11f, scrollWidth, 11f);
		PaintScrollButton(context, downButton);
		context.FillRectangle(new SolidBrush(Color.Black), downButton.X + 5f, downButton.Y + 5f, 2f, 2f);

		// The thumb is drawn only when fewer rows were drawn than there are items, that is, when
		// lastIndex - Priority + 1 is less than Items().Count.
		if (item.Items() != null && lastIndex - item.Priority() < item.Items().Count - 1)
		{
			float thumbHeight = (lastIndex + 1) / item.Items().Count * (bounds.Height - upButton.Height - downButton.Height);
			float thumbOffset = (item.Priority() + 1) / item.Items().Count * (bounds.Height - upButton.Height - downButton.Height);
			// The thumb sits below the up button, offset by thumbOffset, in the same raised style
			// as the buttons.
			RectangleF thumb = new RectangleF(track.X, track.Y + upButton.Height + thumbOffset, scrollWidth, thumbHeight);
			PaintScrollButton(context, thumb);
		}
	}

	/// <summary>
	/// Draws a drop-down box with its caption and button.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="item">The element.</param>
	internal static void PaintDropdownButton(Canvas context, LayoutItem item)
	{
		RectangleF bounds = item.OffsetBounds();
		// A white base covers the whole item, including the area the button then paints over.
		context.FillRectangle(new SolidBrush(Color.White), bounds.X, bounds.Y, bounds.Width, bounds.Height);
		// The button width is the smaller of width and height, so on a wide item the button is
		// square at the right end. On a tall or square item it takes the whole width, and no text
		// area or label is drawn.
		float buttonWidth;
		if (bounds.Width > bounds.Height)
		{
			buttonWidth = bounds.Height;
		}
		else
		{
			buttonWidth = bounds.Width;
		}

		if (bounds.Width > bounds.Height)
		{
			RectangleF textArea = new RectangleF(bounds.X, bounds.Y, bounds.Width - buttonWidth, bounds.Height);
			GraphicsPath border = new GraphicsPath();
			border.AddLine(textArea.X, textArea.Y, textArea.Right, textArea.Y);
			border.AddLine(textArea.X, textArea.Y, textArea.X, textArea.Bottom);
			border.AddLine(textArea.X, textArea.Bottom, textArea.Right, textArea.Bottom);
			context.DrawPath(new Pen(Color.Black), border);
			// The label is skipped when it is null or empty. Otherwise it is laid out over the
			// item's full bounds moved 5 to the right, with Left and Center alignment.
			if (item.Label() != null && item.Label() != "")
			{
				RectangleF labelBounds = new RectangleF(item.OffsetX(), item.OffsetY(), item.ContentWidth(), item.ContentHeight());
				labelBounds.X += 5f;
				GeometryHelper3.DrawText(context, item, labelBounds, item.Label(), item.Orientation(), item.Font(), item.Color(), ShapeKind2.Left, ShapeKind2.Center);
			}
		}

		// Raised button face: white inner left line, dark inner bottom and right lines, and black
		// outer right and bottom edges.
		RectangleF button = new RectangleF(bounds.Right - buttonWidth, bounds.Y, buttonWidth, bounds.Height);
		context.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), button.X, button.Y, button.Width, button.Height);
		context.DrawLine(new Pen(Color.White), button.X + 1f, button.Y + 1f, button.X + 1f, button.Bottom - 2f);
		context.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), button.X + 1f, button.Bottom - 1f, button.Right - 1f, button.Bottom - 1f);
		context.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), button.Right - 1f, button.Y + 1f, button.Right - 1f, button.Bottom - 2f);
		GraphicsPath edge = new GraphicsPath();
		edge.AddLine(button.Right, button.Y, button.Right, button.Bottom);
		edge.AddLine(button.Right, button.Bottom, button.X, button.Bottom);
		context.DrawPath(new Pen(Color.Black), edge);

		// The down arrow is a filled triangle scaled from a 25-unit button. A button 25 wide and
		// tall puts its corners at (7, 10), (19, 10) and (13, 16) from the button's top-left, and
		// other sizes scale with the button's width and height.
		PointF arrowOrigin = new PointF(button.X + 7f * button.Width / 25f, bounds.Y + 10f * button.Height / 25f);
		float arrowSize = 6f * buttonWidth / 25f;
		GraphicsPath arrow = new GraphicsPath();
		arrow.AddLine(arrowOrigin, new PointF(arrowOrigin.X + 2f * arrowSize, arrowOrigin.Y));
		arrow.AddLine(new PointF(arrowOrigin.X + 2f * arrowSize, arrowOrigin.Y), new PointF(arrowOrigin.X + arrowSize, arrowOrigin.Y + arrowSize));
		arrow.AddLine(new PointF(arrowOrigin.X + arrowSize, arrowOrigin.Y + arrowSize), arrowOrigin);
		context.FillPath(new SolidBrush(Color.Black), arrow);
	}

	/// <summary>
	/// Draws a raised scroll bar button.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="bounds">The button bounds.</param>
	private static void PaintScrollButton(Canvas context, RectangleF bounds)
	{
		// Shared raised style for the list's down button and thumb: control-colored face, white
		// inner left line, dark inner bottom and right lines, and a joined black edge down the
		// right side and along one unit below the bottom, just outside the given bounds.
		context.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), bounds.X, bounds.Y, bounds.Width, bounds.Height);
		context.DrawLine(new Pen(Color.White), bounds.X + 1f, bounds.Y + 1f, bounds.X + 1f, bounds.Bottom - 1f);
		context.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), bounds.X + 1f, bounds.Bottom, bounds.Right - 2f, bounds.Bottom);
		context.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), bounds.Right - 1f, bounds.Y + 1f, bounds.Right - 1f, bounds.Bottom - 1f);
		GraphicsPath edge = new GraphicsPath();
		edge.AddLine(bounds.Right, bounds.Y, bounds.Right, bounds.Bottom);
		edge.AddLine(bounds.Right - 1f, bounds.Bottom, bounds.Right, bounds.Bottom);
		edge.AddLine(bounds.Right - 1f, bounds.Bottom, bounds.Right - 1f, bounds.Bottom + 1f);
		edge.AddLine(bounds.X, bounds.Bottom + 1f, bounds.Right - 1f, bounds.Bottom + 1f);
		context.DrawPath(new Pen(Color.Black), edge);
	}

	/// <summary>
	/// Fills the element and draws its border.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="item">The element.</param>
	private static void PaintBackground(Canvas context, LayoutItem item)
	{
		// The fill is skipped when the item's fill settings are empty. The brush is built over a
		// rectangle path of the offset bounds.
		if (!item.LayoutHandler().IsEmpty())
		{
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(item.OffsetBounds());
			Brush brush = GeometryHelper3.CreateBrush(item.LayoutHandler(), path);
			context.FillRectangle(brush, item.OffsetBounds());
			// Texture and hatch brushes are left undisposed, and any other brush is disposed right
			// after use. The path is disposed once the fill is done.
			if (!(brush is TextureBrush) && !(brush is HatchBrush))
			{
				brush.Dispose();
			}
			path.Dispose();
		}

		if (item.PaddingCalc().IsEmpty())
			return;

		// The arrow ends are saved and cleared to None while the pen is created, then put back
		// after drawing. The item's settings are therefore unchanged when the method returns
		// normally.
		EdgeKind2 beginArrow = item.PaddingCalc().BeginArrow();
		EdgeKind2 endArrow = item.PaddingCalc().EndArrow();
		item.PaddingCalc().SetBeginArrow(EdgeKind2.None);
		item.PaddingCalc().SetEndArrow(EdgeKind2.None);
		Pen pen = GeometryHelper3.CreatePen(item.PaddingCalc());
		// A weight of 1 or less draws at the position from ResolveDrawBounds, and heavier borders
		// draw at the plain offset position. Both use the content width and height.
		if (item.PaddingCalc().Weight() <= 1f)
		{
			RectangleF drawBounds = item.ResolveDrawBounds();
			context.DrawRectangle(pen, drawBounds.X, drawBounds.Y, item.ContentWidth(), item.ContentHeight());
		}
		else
		{
			context.DrawRectangle(pen, item.OffsetX(), item.OffsetY(), item.ContentWidth(), item.ContentHeight());
		}
		pen.Dispose();
		item.PaddingCalc().SetBeginArrow(beginArrow);
		item.PaddingCalc().SetEndArrow(endArrow);
	}

	#endregion

	#region Pictures

	/// <summary>
	/// Draws a picture, cropped when crop values are set, with its fill and border.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="item">The element.</param>
	internal static void PaintPictureElement(Canvas context, LayoutItem item)
	{
		// The picture bounds are the offset position with the content size. The fill is drawn
		// first, so the image covers it.
		RectangleF bounds = new RectangleF(item.OffsetX(), item.OffsetY(), item.ContentWidth(), item.ContentHeight());
		if (!item.LayoutHandler().IsEmpty())
		{
			Brush brush = GeometryHelper3.CreateBrush(item.LayoutHandler(), bounds);
			context.FillRectangle(brush, bounds);
		}

		// This is an explicit cast, so a source of another type throws InvalidCastException here.
		// A null source passes the cast, and LoadImage then returns null, which ends the method.
		Picture2 picture = (Picture2)item.source;
		Image image = LoadImage(picture);
		// With no image the method returns before the border is drawn, so a missing picture leaves
		// only the fill.
		if (image == null)
			return;

		// Crop values are fractions of the image size taken off each side. A 200×100 image with
		// left 0.1 and right 0.2 gives a source X of 20 and a width of 140.
		double cropLeft = item.source.get_Border().CropLeft();
		double cropRight = item.source.get_Border().CropRight();
		double cropTop = item.source.get_Border().CropTop();
		double cropBottom = item.source.get_Border().CropBottom();
		float sourceX = (float)(image.Size.Width * cropLeft);
		float sourceY = (float)(image.Size.Height * cropTop);
		float sourceWidth = (float)(image.Size.Width * (1d - cropLeft - cropRight));
		float sourceHeight = (float)(image.Size.Height * (1d - cropTop - cropBottom));
		// The source rectangle is widened by half a pixel on every side, which gives a source X of
		// 19.5 and a width of 141 in that example.
		RectangleF sourceRect = new RectangleF(sourceX - 0.5f, sourceY - 0.5f, sourceWidth + 1f, sourceHeight + 1f);
		// Only when all four crop values sum to zero is the whole image stretched into the content
		// box without a source rectangle.
		if (cropLeft + cropRight + cropTop + cropBottom == 0d)
		{
			context.DrawImage(image, item.OffsetX(), item.OffsetY(), item.ContentWidth(), item.ContentHeight());
		}
		else
		{
			context.DrawImage(image, bounds, sourceRect, GraphicsUnit.Pixel);
		}
		// The caller of LoadImage owns the returned image, so it is disposed here once drawn.
		image.Dispose();

		if (item.PaddingCalc().IsEmpty())
			return;

		EdgeKind2 beginArrow = item.PaddingCalc().BeginArrow();
		EdgeKind2 endArrow = item.PaddingCalc().EndArrow();
		item.PaddingCalc().SetBeginArrow(EdgeKind2.None);
		item.PaddingCalc().SetEndArrow(EdgeKind2.None);
		Pen pen = GeometryHelper3.CreatePen(item.PaddingCalc());
		// The border rectangle grows outward by half the weight, so the stroke drawn on it ends
		// its inner edge at the picture. A weight of 4 adds 2 on every side.
		bounds.Inflate(item.PaddingCalc().Weight() / 2f, item.PaddingCalc().Weight() / 2f);
		context.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
		item.PaddingCalc().SetBeginArrow(beginArrow);
		item.PaddingCalc().SetEndArrow(endArrow);
	}

	/// <summary>
	/// Draws an image stored as bytes, with its border.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="item">The element.</param>
	internal static void PaintBinaryImage(Canvas context, LayoutItem item)
	{
		RectangleF bounds = new RectangleF(item.OffsetX(), item.OffsetY(), item.ContentWidth(), item.ContentHeight());
		// Unlike PaintPictureElement, a missing or empty byte array skips only the image, and the
		// border is still drawn.
		byte[] data = ((BinaryImageSource)item.source).ImageData();
		if (data != null)
		{
			// The stream stays open until the image drawn from it is disposed, and is closed
			// afterwards.
			Stream stream = new MemoryStream(data);
			if (stream.Length != 0L)
			{
				Image image = Image.FromStream(stream);
				context.DrawImage(image, item.OffsetX(), item.OffsetY(), item.ContentWidth(), item.ContentHeight());
				image.Dispose();
			}
			stream.Close();
		}

		if (item.PaddingCalc().IsEmpty())
			return;

		EdgeKind2 beginArrow = item.PaddingCalc().BeginArrow();
		EdgeKind2 endArrow = item.PaddingCalc().EndArrow();
		item.PaddingCalc().SetBeginArrow(EdgeKind2.None);
		item.PaddingCalc().SetEndArrow(EdgeKind2.None);
		Pen pen = GeometryHelper3.CreatePen(item.PaddingCalc());
		bounds.Inflate(item.PaddingCalc().Weight() / 2f, item.PaddingCalc().Weight() / 2f);
		context.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
		item.PaddingCalc().SetBeginArrow(beginArrow);
		item.PaddingCalc().SetEndArrow(endArrow);
	}

	/// <summary>
	/// Loads the image of a picture from its bytes, or from its path when it is linked.
	/// </summary>
	/// <param name="picture">The picture.</param>
	/// <returns>The image, or null when none can be loaded.</returns>
	internal static Image LoadImage(Picture2 picture)
	{
		if (picture == null)
			return null;

		// Embedded bytes take precedence over any path. When ImageBytes is not null it is the only
		// source tried, and an empty array yields null.
		if (picture.ImageBytes() != null)
		{
			Stream stream = new MemoryStream(picture.ImageBytes());
			if (stream.Length != 0L)
				return Image.FromStream(stream);
			return null;
		}

		// Without embedded bytes, a picture whose IsPrinted returns false yields null, and no path
		// is read.
		if (!picture.IsPrinted())
			return null;

		string path = picture.ImagePath();
		if (path.IndexOf("") < 0)
		{
			// A missing local file gives null instead of an exception from Image.FromFile.
			if (!File.Exists(path))
				return null;
			return Image.FromFile(path);
		}

		// Otherwise the path is opened through WebClient. Any exception, whether from the request
		// or from decoding the stream, returns null.
		try
		{
			Stream stream = new WebClient().OpenRead(path);
			if (stream == null)
				return null;
			return Image.FromStream(stream);
		}
		catch
		{
			return null;
		}
	}

	#endregion

	#region Shapes

	/// <summary>
	/// Apart from PaintFooterElement, each method from here on creates a new shape object from the
	/// canvas, the item's offset position and the item, then calls RenderShape on it. The object is
	/// dropped afterwards, and what gets drawn is decided entirely by that class.
	/// </summary>
	internal static void PaintRectangleElement(Canvas context, LayoutItem item)
	{
		RectangleShape shape = new RectangleShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	/// <summary>
	/// The offset position is passed apart from the item, so the shape class starts from the same
	/// OffsetX and OffsetY that the other paint methods here use.
	/// </summary>
	internal static void PaintEllipseElement(Canvas context, LayoutItem item)
	{
		ShapeRenderer2 shape = new ShapeRenderer2(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintTextElement(Canvas context, LayoutItem item)
	{
		TextElementShape shape = new TextElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintImageElement(Canvas context, LayoutItem item)
	{
		ImageElementShape shape = new ImageElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintGroupElement(Canvas context, LayoutItem item)
	{
		GroupElementShape shape = new GroupElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintTableElement(Canvas context, LayoutItem item)
	{
		// The method name and the class it builds do not match here. Changing which class is
		// constructed is the only lever this method has on what is drawn.
		CutCornerShape shape = new CutCornerShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintLineElement(Canvas context, LayoutItem item)
	{
		LineElementShape shape = new LineElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintPolygonElement(Canvas context, LayoutItem item)
	{
		TriangleShape3 shape = new TriangleShape3(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintCurveElement(Canvas context, LayoutItem item)
	{
		CurveElementShape shape = new CurveElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintArcElement(Canvas context, LayoutItem item)
	{
		ArcElementShape shape = new ArcElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintChartElement(Canvas context, LayoutItem item)
	{
		ChartElementShape shape = new ChartElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintMarkerElement(Canvas context, LayoutItem item)
	{
		PentagonShape shape = new PentagonShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintSymbolElement(Canvas context, LayoutItem item)
	{
		SymbolElementShape shape = new SymbolElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintStampElement(Canvas context, LayoutItem item)
	{
		ChamferedShape shape = new ChamferedShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintBadgeElement(Canvas context, LayoutItem item)
	{
		BadgeElementShape shape = new BadgeElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintBannerElement(Canvas context, LayoutItem item)
	{
		CornerCutGeometry shape = new CornerCutGeometry(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintFrameElement(Canvas context, LayoutItem item)
	{
		FrameElementShape shape = new FrameElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintOverlayElement(Canvas context, LayoutItem item)
	{
		// RoundedCornerShape2 here and RoundedCornerShape in PaintHeaderElement are separate
		// types, so a change to one does not reach the other.
		RoundedCornerShape2 shape = new RoundedCornerShape2(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintNoteElement(Canvas context, LayoutItem item)
	{
		NoteElementShape shape = new NoteElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintHeaderElement(Canvas context, LayoutItem item)
	{
		RoundedCornerShape shape = new RoundedCornerShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintFooterElement(Canvas context, LayoutItem item)
	{
		BorderShape2 shape = new BorderShape2(context, item.OffsetX(), item.OffsetY(), item);
		// BorderShape2 is constructed in both cases but rendered only when the pen weight is 1 or
		// less. Heavier pens go through PaintConnectorLine instead, which returns early on empty
		// pen settings and may write item.location and item.pivot.
		if (item.PaddingCalc().Weight() <= 1f)
		{
			shape.RenderShape();
		}
		else
		{
			PaintConnectorLine(context, item);
		}
	}

	internal static void PaintSidebarElement(Canvas context, LayoutItem item)
	{
		// OrientedShape here, OrientedShape2 in PaintDataSeriesBubbleElement and OrientedShape3 in
		// PaintDataSeriesFunnelElement are three distinct types.
		OrientedShape shape = new OrientedShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintLabelElement(Canvas context, LayoutItem item)
	{
		OrientedMatrixLayer shape = new OrientedMatrixLayer(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintTagElement(Canvas context, LayoutItem item)
	{
		SplitArrowShape shape = new SplitArrowShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintCalloutElement(Canvas context, LayoutItem item)
	{
		NotchedArrowShape2 shape = new NotchedArrowShape2(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintBracketElement(Canvas context, LayoutItem item)
	{
		BracketElementShape shape = new BracketElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintRibbonElement(Canvas context, LayoutItem item)
	{
		HeptagonPathShape shape = new HeptagonPathShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintPanelElement(Canvas context, LayoutItem item)
	{
		PanelElementShape shape = new PanelElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintTabElement(Canvas context, LayoutItem item)
	{
		ArrowShape shape = new ArrowShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintMenuElement(Canvas context, LayoutItem item)
	{
		MenuElementShape shape = new MenuElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintToolbarElement(Canvas context, LayoutItem item)
	{
		// As with the other methods in this region, no pen, brush or transform is prepared here;
		// everything is left to the shape's RenderShape.
		CylinderShape2 shape = new CylinderShape2(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintStatusElement(Canvas context, LayoutItem item)
	{
		DiamondShape shape = new DiamondShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintScrollElement(Canvas context, LayoutItem item)
	{
		ScrollElementShape shape = new ScrollElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintSliderElement(Canvas context, LayoutItem item)
	{
		SliderElementShape shape = new SliderElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintProgressElement(Canvas context, LayoutItem item)
	{
		BeveledFrameShape shape = new BeveledFrameShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintSpinnerElement(Canvas context, LayoutItem item)
	{
		SpinnerElementShape shape = new SpinnerElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintGaugeElement(Canvas context, LayoutItem item)
	{
		BorderOutline shape = new BorderOutline(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintMeterElement(Canvas context, LayoutItem item)
	{
		FrameRenderer shape = new FrameRenderer(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDialElement(Canvas context, LayoutItem item)
	{
		SpecialShape shape = new SpecialShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintKnobElement(Canvas context, LayoutItem item)
	{
		KnobElementShape shape = new KnobElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintSwitchElement(Canvas context, LayoutItem item)
	{
		SwitchElementShape shape = new SwitchElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintToggleElement(Canvas context, LayoutItem item)
	{
		// HexagonShape here and HexagonShape2 in PaintDataLineElement are distinct types, so the
		// two elements can draw differently.
		HexagonShape shape = new HexagonShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintComboElement(Canvas context, LayoutItem item)
	{
		PieChartRenderer2 shape = new PieChartRenderer2(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintListElement(Canvas context, LayoutItem item)
	{
		BorderRenderer shape = new BorderRenderer(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintTreeElement(Canvas context, LayoutItem item)
	{
		BorderedPanelRenderer shape = new BorderedPanelRenderer(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintGridElement(Canvas context, LayoutItem item)
	{
		GridElementShape shape = new GridElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintMatrixElement(Canvas context, LayoutItem item)
	{
		MatrixElementShape shape = new MatrixElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintVectorElement(Canvas context, LayoutItem item)
	{
		ArcFrameShape shape = new ArcFrameShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintPathElement(Canvas context, LayoutItem item)
	{
		PathElementShape shape = new PathElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintRegionElement(Canvas context, LayoutItem item)
	{
		RegionElementShape shape = new RegionElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintLayerElement(Canvas context, LayoutItem item)
	{
		LayerElementShape shape = new LayerElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintMaskElement(Canvas context, LayoutItem item)
	{
		DoubleBarShape shape = new DoubleBarShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintFilterElement(Canvas context, LayoutItem item)
	{
		FilterElementShape shape = new FilterElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintShadowElement(Canvas context, LayoutItem item)
	{
		ShadowElementShape shape = new ShadowElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintGlowElement(Canvas context, LayoutItem item)
	{
		GlowElementShape shape = new GlowElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintGradientElement(Canvas context, LayoutItem item)
	{
		GradientElementShape shape = new GradientElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintPatternElement(Canvas context, LayoutItem item)
	{
		PatternElementShape shape = new PatternElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintTextureElement(Canvas context, LayoutItem item)
	{
		BevelledFrame shape = new BevelledFrame(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintSpotElement(Canvas context, LayoutItem item)
	{
		SpotElementShape shape = new SpotElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintHighlightElement(Canvas context, LayoutItem item)
	{
		HighlightElementShape shape = new HighlightElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintOutlineElement(Canvas context, LayoutItem item)
	{
		// ChartElement2 is built here, while PaintChartElement uses ChartElementShape; the two
		// methods do not share a renderer.
		ChartElement2 shape = new ChartElement2(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintFillElement(Canvas context, LayoutItem item)
	{
		FillElementShape shape = new FillElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintStrokeElement(Canvas context, LayoutItem item)
	{
		StrokeElementShape shape = new StrokeElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDividerElement(Canvas context, LayoutItem item)
	{
		DividerElementShape shape = new DividerElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintSeparatorElement(Canvas context, LayoutItem item)
	{
		SeparatorElementShape shape = new SeparatorElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintSpacerElement(Canvas context, LayoutItem item)
	{
		SpacerElementShape shape = new SpacerElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintPlaceholderElement(Canvas context, LayoutItem item)
	{
		BevelShapeRenderer shape = new BevelShapeRenderer(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintWatermarkElement(Canvas context, LayoutItem item)
	{
		WatermarkElementShape shape = new WatermarkElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintCaptionElement(Canvas context, LayoutItem item)
	{
		CaptionElementShape shape = new CaptionElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintSubtitleElement(Canvas context, LayoutItem item)
	{
		RectangleGridShape shape = new RectangleGridShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintFootnoteElement(Canvas context, LayoutItem item)
	{
		ScrollShape shape = new ScrollShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintHyperlinkElement(Canvas context, LayoutItem item)
	{
		HyperlinkElementShape shape = new HyperlinkElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintButtonElement(Canvas context, LayoutItem item)
	{
		TrapezoidShape shape = new TrapezoidShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintInputElement(Canvas context, LayoutItem item)
	{
		InputElementShape shape = new InputElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintSelectElement(Canvas context, LayoutItem item)
	{
		SelectElementShape shape = new SelectElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintRadioElement(Canvas context, LayoutItem item)
	{
		RadioElementShape shape = new RadioElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintCheckElement(Canvas context, LayoutItem item)
	{
		CrossedBoxShape shape = new CrossedBoxShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintTextAreaElement(Canvas context, LayoutItem item)
	{
		TextAreaElementShape shape = new TextAreaElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintPasswordElement(Canvas context, LayoutItem item)
	{
		DiamondPathShape shape = new DiamondPathShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintEmailElement(Canvas context, LayoutItem item)
	{
		EmailElementShape shape = new EmailElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintUrlElement(Canvas context, LayoutItem item)
	{
		UrlElementShape shape = new UrlElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDateElement(Canvas context, LayoutItem item)
	{
		// RoundedRectangleShape3 here and RoundedRectangleShape2 in PaintTitleElement are distinct
		// types.
		RoundedRectangleShape3 shape = new RoundedRectangleShape3(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintTimeElement(Canvas context, LayoutItem item)
	{
		ArcFramePathBuilder shape = new ArcFramePathBuilder(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintColorElement(Canvas context, LayoutItem item)
	{
		ColorElementShape shape = new ColorElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintRangeElement(Canvas context, LayoutItem item)
	{
		RangeElementShape shape = new RangeElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintFileElement(Canvas context, LayoutItem item)
	{
		BracketShape shape = new BracketShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintSearchElement(Canvas context, LayoutItem item)
	{
		SearchElementShape shape = new SearchElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintClockElement(Canvas context, LayoutItem item)
	{
		ClockElementShape shape = new ClockElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintCalendarElement(Canvas context, LayoutItem item)
	{
		CalendarElementShape shape = new CalendarElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintMapElement(Canvas context, LayoutItem item)
	{
		MapElementShape shape = new MapElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintChartAxisElement(Canvas context, LayoutItem item)
	{
		ChartAxisElementShape shape = new ChartAxisElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintLegendElement(Canvas context, LayoutItem item)
	{
		CornerShape shape = new CornerShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintTitleElement(Canvas context, LayoutItem item)
	{
		RoundedRectangleShape2 shape = new RoundedRectangleShape2(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintAxisLabelElement(Canvas context, LayoutItem item)
	{
		StyledRoundedShape shape = new StyledRoundedShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintGridLineElement(Canvas context, LayoutItem item)
	{
		GridLineElementShape shape = new GridLineElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintTickElement(Canvas context, LayoutItem item)
	{
		CrossShape shape = new CrossShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintMarkerLabelElement(Canvas context, LayoutItem item)
	{
		MarkerLabelElementShape shape = new MarkerLabelElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataPointElement(Canvas context, LayoutItem item)
	{
		DataPointElementShape shape = new DataPointElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataBarElement(Canvas context, LayoutItem item)
	{
		DataBarElementShape shape = new DataBarElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataLineElement(Canvas context, LayoutItem item)
	{
		HexagonShape2 shape = new HexagonShape2(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataAreaElement(Canvas context, LayoutItem item)
	{
		NotchedRectangleShape shape = new NotchedRectangleShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataPieElement(Canvas context, LayoutItem item)
	{
		DataPieElementShape shape = new DataPieElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataRingElement(Canvas context, LayoutItem item)
	{
		DataRingElementShape shape = new DataRingElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataScatterElement(Canvas context, LayoutItem item)
	{
		// OutlineRenderer also serves PaintDataSeriesPathElement, so any change to that class
		// affects both methods.
		OutlineRenderer shape = new OutlineRenderer(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataBubbleElement(Canvas context, LayoutItem item)
	{
		RingPathShape shape = new RingPathShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataRadarElement(Canvas context, LayoutItem item)
	{
		DataRadarElementShape shape = new DataRadarElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataStockElement(Canvas context, LayoutItem item)
	{
		DataStockElementShape shape = new DataStockElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataCandleElement(Canvas context, LayoutItem item)
	{
		SpokeShape shape = new SpokeShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataFunnelElement(Canvas context, LayoutItem item)
	{
		ArcBlockShape shape = new ArcBlockShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataTreemapElement(Canvas context, LayoutItem item)
	{
		DataTreemapElementShape shape = new DataTreemapElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSunburstElement(Canvas context, LayoutItem item)
	{
		ClockRingShape shape = new ClockRingShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataHeatmapElement(Canvas context, LayoutItem item)
	{
		BlockArcShape shape = new BlockArcShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataGaugeElement(Canvas context, LayoutItem item)
	{
		SpokedShape shape = new SpokedShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataWaterfallElement(Canvas context, LayoutItem item)
	{
		SpokeRingShape shape = new SpokeRingShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataBoxElement(Canvas context, LayoutItem item)
	{
		// The shape object is local, so nothing it works out during RenderShape is kept in this
		// struct for later calls.
		MirroredCalloutShape shape = new MirroredCalloutShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataViolinElement(Canvas context, LayoutItem item)
	{
		DataViolinElementShape shape = new DataViolinElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataHistogramElement(Canvas context, LayoutItem item)
	{
		ButtonIconPainter shape = new ButtonIconPainter(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSparklineElement(Canvas context, LayoutItem item)
	{
		ChevronShape shape = new ChevronShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesElement(Canvas context, LayoutItem item)
	{
		DataSeriesElementShape shape = new DataSeriesElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesLabelElement(Canvas context, LayoutItem item)
	{
		FoldedCornerShape shape = new FoldedCornerShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesMarkerElement(Canvas context, LayoutItem item)
	{
		PointerShape shape = new PointerShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesLineElement(Canvas context, LayoutItem item)
	{
		DataSeriesLineElementShape shape = new DataSeriesLineElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesBarElement(Canvas context, LayoutItem item)
	{
		DataSeriesBarElementShape shape = new DataSeriesBarElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesAreaElement(Canvas context, LayoutItem item)
	{
		DataSeriesAreaElementShape shape = new DataSeriesAreaElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesPieElement(Canvas context, LayoutItem item)
	{
		BatteryShape shape = new BatteryShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesRingElement(Canvas context, LayoutItem item)
	{
		DataSeriesRingElementShape shape = new DataSeriesRingElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesScatterElement(Canvas context, LayoutItem item)
	{
		OrientedIconPainter shape = new OrientedIconPainter(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesBubbleElement(Canvas context, LayoutItem item)
	{
		OrientedShape2 shape = new OrientedShape2(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesRadarElement(Canvas context, LayoutItem item)
	{
		DataSeriesRadarElementShape shape = new DataSeriesRadarElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesStockElement(Canvas context, LayoutItem item)
	{
		DataSeriesStockElementShape shape = new DataSeriesStockElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesCandleElement(Canvas context, LayoutItem item)
	{
		FlipAwareShape shape = new FlipAwareShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesFunnelElement(Canvas context, LayoutItem item)
	{
		OrientedShape3 shape = new OrientedShape3(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesTreemapElement(Canvas context, LayoutItem item)
	{
		OrientedGauge shape = new OrientedGauge(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesSunburstElement(Canvas context, LayoutItem item)
	{
		OrientedIcon shape = new OrientedIcon(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesHeatmapElement(Canvas context, LayoutItem item)
	{
		OrientationPainter shape = new OrientationPainter(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesGaugeElement(Canvas context, LayoutItem item)
	{
		FlippedShape shape = new FlippedShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesWaterfallElement(Canvas context, LayoutItem item)
	{
		MirroredArrowShape shape = new MirroredArrowShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesBoxElement(Canvas context, LayoutItem item)
	{
		// Only the canvas, the offset position and the item reach the shape; any rotation or
		// flipping it applies has to come from the item's own settings.
		RotatedPageRenderer shape = new RotatedPageRenderer(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesViolinElement(Canvas context, LayoutItem item)
	{
		DataSeriesViolinElementShape shape = new DataSeriesViolinElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesHistogramElement(Canvas context, LayoutItem item)
	{
		CornerCutShape2 shape = new CornerCutShape2(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesSparklineElement(Canvas context, LayoutItem item)
	{
		DataSeriesSparklineElementShape shape = new DataSeriesSparklineElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesFrameElement(Canvas context, LayoutItem item)
	{
		TabFrame shape = new TabFrame(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesGroupElement(Canvas context, LayoutItem item)
	{
		DataSeriesGroupElementShape shape = new DataSeriesGroupElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesSetElement(Canvas context, LayoutItem item)
	{
		WavyBorderShape shape = new WavyBorderShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesListElement(Canvas context, LayoutItem item)
	{
		DataSeriesListElementShape shape = new DataSeriesListElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesTableElement(Canvas context, LayoutItem item)
	{
		DataSeriesTableElementShape shape = new DataSeriesTableElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesMatrixElement(Canvas context, LayoutItem item)
	{
		DataSeriesMatrixElementShape shape = new DataSeriesMatrixElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesVectorElement(Canvas context, LayoutItem item)
	{
		DataSeriesVectorElementShape shape = new DataSeriesVectorElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesPathElement(Canvas context, LayoutItem item)
	{
		// Same OutlineRenderer as PaintDataScatterElement, so both elements are drawn by one
		// class.
		OutlineRenderer shape = new OutlineRenderer(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesRegionElement(Canvas context, LayoutItem item)
	{
		MirroredShape shape = new MirroredShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesLayerElement(Canvas context, LayoutItem item)
	{
		FlippedShapeRenderer shape = new FlippedShapeRenderer(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesMaskElement(Canvas context, LayoutItem item)
	{
		DataSeriesMaskElementShape shape = new DataSeriesMaskElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesFilterElement(Canvas context, LayoutItem item)
	{
		DataSeriesFilterElementShape shape = new DataSeriesFilterElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	internal static void PaintDataSeriesShadowElement(Canvas context, LayoutItem item)
	{
		// Like the rest of this region, this method adds nothing to the canvas itself beyond what
		// the shape's RenderShape draws.
		DataSeriesShadowElementShape shape = new DataSeriesShadowElementShape(context, item.OffsetX(), item.OffsetY(), item);
		shape.RenderShape();
	}

	#endregion
}
