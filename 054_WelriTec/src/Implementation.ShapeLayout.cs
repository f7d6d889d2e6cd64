/*
 * Works out where a shape's text sits and how it is drawn. LayoutShape builds the text rectangle
 * from the shape's bounds, inner margins, coordinate size and text flow. It lays the lines out
 * through the injected IShapeLayout, moves the rectangle by the text anchor, and adds a rotated,
 * clipped text context to the caller's context. The rectangle lives in layoutBounds, which each
 * step reads and rewrites, so LayoutText, ApplyAnchor and CreateRotationMatrix depend on
 * ComputeShapeBounds having filled it earlier in the same LayoutShape call. MeasureShape runs that
 * path into a throwaway context only to read the resulting size.
 */
using System;

internal class ShapeLayout
{
	/// <summary>
	/// Returns size rectangle needed to enclose shape
	/// </summary>
	internal System.Drawing.SizeF MeasureShape(ShapeRenderer shapeObject)
	{
		// If LayoutShape returns early, the size comes from whatever layoutBounds held before,
		// which is Empty on a fresh instance.
		float num = 0f;
		float num2 = 0f;
		RenderContext shapeRowFormatImpl = new RenderContext();
		this.LayoutShape(shapeObject, shapeRowFormatImpl);
		ShadowFormat rowFormat = shapeObject.GetShape().Shadow();
		System.Drawing.SizeF size = this.layoutBounds.Size;
		float num3 = GetRotation(shapeObject.GetShape());
		if (num3 == 90f || num3 == -90f)
		{
			size = new System.Drawing.SizeF(size.Height, size.Width);
		}
		// Adds the margins to the laid-out size after swapping it for vertical text, and lifts the
		// width to the shape width. For example, a 100x40 layout at 90 degrees with margins of 7
		// on each side and a shape width of 50 becomes 40x100, so the result is 54x114.
		num = (float)(size.Width + rowFormat.InternalMarginLeft() + rowFormat.InternalMarginRight());
		num2 = (float)(size.Height + rowFormat.InternalMarginTop() + rowFormat.InternalMarginBottom());
		if (num < shapeObject.GetShape().Width())
		{
			num = (float)shapeObject.GetShape().Width();
		}
		return new System.Drawing.SizeF(num, num2);
	}

	/// <summary>
	/// Lays out the text of the shape and adds the result to the context.
	/// </summary>
	/// <param name="renderer">The renderer of the shape.</param>
	/// <param name="context">The context that receives the text.</param>
	internal void LayoutShape(ShapeRenderer renderer, RenderContext context)
	{
		// Without a text layout, or when the layout refuses the shape, nothing is added and
		// layoutBounds is left unchanged.
		if (this.textLayout == null)
		{
			return;
		}
		if (!this.textLayout.CanLayout(renderer.GetShape()))
		{
			return;
		}
		ShapeObject shape = renderer.GetShape();
		float rotation = GetRotation(shape);
		this.layoutBounds = ComputeShapeBounds(renderer, rotation);
		// The width is captured before LayoutText, which may widen layoutBounds to the text
		// offset, so the clip uses the pre-layout width but the post-layout height.
		float width = this.layoutBounds.Width;
		RenderContext textContext = this.LayoutText(renderer);
		if (textContext == null)
		{
			return;
		}
		// The matrix reads layoutBounds after anchoring, so the rotated text lands at the anchored
		// position.
		textContext.SetTransform(this.CreateRotationMatrix(rotation));
		Dimensions extent = this.GetMarginExtent(shape);
		// The clip starts one lead-margin extent left of the origin and spans both margin extents
		// plus the width, letting text reach into the margins but no further.
		textContext.SetClip(GraphicsPath2.FromRectangle(new System.Drawing.RectangleF(-extent.Width(), 0f, extent.Width() + extent.Height() + width, this.layoutBounds.Height)));
		((IContentGroup)context).Add((ShapeElement)textContext);
	}

	private Dimensions GetMarginExtent(ShapeObject shape)
	{
		// Takes the two margins along the flow direction, lead side first, then pads each by 5
		// plus the shape's line width. For example, left 7 and right 7 with a line width of 1 give
		// 13 and 13.
		float num = 0f;
		float num2 = 0f;
		ShadowFormat rowFormat = shape.Shadow();
		switch (rowFormat.TextLayoutFlow())
		{
			case WelriTec.Fields.Shape.LayoutFlow.TopToBottomIdeographic:
			case WelriTec.Fields.Shape.LayoutFlow.TopToBottom:
				num = (float)rowFormat.InternalMarginTop();
				num2 = (float)rowFormat.InternalMarginBottom();
				break;

			case WelriTec.Fields.Shape.LayoutFlow.BottomToTop:
				num = (float)rowFormat.InternalMarginBottom();
				num2 = (float)rowFormat.InternalMarginTop();
				break;

			default:
				num = (float)rowFormat.InternalMarginLeft();
				num2 = (float)rowFormat.InternalMarginRight();
				break;
		}
		float num3 = (float)(5.0 + shape.LineWidth());
		return new Dimensions(num + num3, num2 + num3);
	}

	private RenderContext LayoutText(ShapeRenderer renderer)
	{
		System.Drawing.Color backColor = System.Drawing.Color.Empty;
		ShapeObject shape = renderer.GetShape();
		// Negative sizes are clamped to zero before they become the text limits.
		float max = Math.Max((float)0f, (float)this.layoutBounds.Width);
		float num3 = Math.Max((float)0f, (float)this.layoutBounds.Height);
		IShapeLayout textBoxItself = this.textLayout;
		// Wrapping shapes and fixed-size non-wrapping shapes both cap lines at the box width; only
		// a non-wrapping shape that fits itself to its text gets a max width of 0.
		if (shape.Shadow().WrapMode() != WelriTec.TextBoxWrapMode.None)
		{
			textBoxItself.SetMaxWidth(max);
		}
		else if (shape.Shadow().FitShapeToText())
		{
			textBoxItself.SetMaxWidth(0f);
		}
		else
		{
			textBoxItself.SetMaxWidth(max);
		}
		textBoxItself.SetMaxHeight(num3);
		object textBoxLineInfo = textBoxItself.LayoutLines(shape, new ShapeSizeCalculator());
		// The pre-anchor Y is kept so that the height passed to CreateContext shrinks by however
		// far ApplyAnchor moves the box down. For example, a height of 100 with a 30 shift gives
		// 70.
		float originalY = this.layoutBounds.Y;
		// Anchoring must follow LayoutLines, because it reads the text's Offset and ContentHeight.
		this.ApplyAnchor(renderer.GetShape().Shadow().TextAnchor());
		// A back color is only passed for a hidden shape whose fill type value is 0; otherwise
		// Color.Empty is used.
		if (shape.IsHidden() && (int)shape.Fill().FillType() == 0)
		{
			backColor = shape.FillColor();
		}
		// A shape that allows overlap and has no host takes the text's own size; otherwise the box
		// only widens to a larger text offset and keeps its height.
		if (shape.IsAllowOverlap() && !this.HasHost())
		{
			layoutBounds = new System.Drawing.RectangleF(layoutBounds.Location, new System.Drawing.SizeF(textBoxItself.Offset(), textBoxItself.ContentHeight()));
		}
		else if (textBoxItself.Offset() > layoutBounds.Width)
		{
			layoutBounds = new System.Drawing.RectangleF(layoutBounds.Location, new System.Drawing.SizeF(textBoxItself.Offset(), layoutBounds.Height));
		}
		return textBoxItself.CreateContext(textBoxLineInfo, new System.Drawing.SizeF(textBoxItself.Offset(), textBoxItself.ContentHeight()), layoutBounds.Height - layoutBounds.Y + originalY, backColor);
	}

	/// <summary>
	/// Moves the layout bounds according to the text anchor.
	/// </summary>
	/// <param name="anchor">Anchor for the text area.</param>
	private void ApplyAnchor(WelriTec.Fields.Shape.TextBoxAnchor anchor)
	{
		// Only the position changes; the box keeps its size.
		System.Drawing.PointF pt = ShapeLayout.GetAnchoredLocation(this.layoutBounds, new System.Drawing.SizeF(this.textLayout.Offset(), this.textLayout.ContentHeight()), anchor);

		this.layoutBounds = new System.Drawing.RectangleF(pt, this.layoutBounds.Size);
	}

	/// <summary>
	/// Conerts text text box object to rectangle.
	/// </summary>
	/// <param name="renderer"> A <see cref="ShapeRenderer"/> object.</param>
	/// <param name="rotation"><see cref="float"/> rotation angle.</param>
	/// <returns> A <see cref="System.Drawing.RectangleF"/> object.</returns>
	internal static System.Drawing.RectangleF ComputeShapeBounds(ShapeRenderer renderer, float rotation)
	{
		System.Drawing.RectangleF rect = renderer.GetBounds();
		ImageLayout geometry = renderer.GetPrimaryGeometry();
		ShapeObject shape = renderer.GetShape();
		// The line width counts only when the line is visible and thicker than 1, and half of it
		// pads each margin.
		float lineWidth = (float)shape.LineWidth();
		if (lineWidth <= 1f || !shape.IsLineVisible())
		{
			lineWidth = 0f;
		}
		float num = lineWidth * 0.5f;
		System.Drawing.PointF pointF2 = rect.Location;
		float width = rect.Width;
		float height = rect.Height;
		float num4 = pointF2.X + width;
		float num5 = pointF2.Y + height;
		System.Drawing.SizeF sizeF = renderer.GetInnerSize();
		float width2 = sizeF.Width;
		sizeF = renderer.GetInnerSize();
		float height2 = sizeF.Height;
		float num8 = (float)shape.Shadow().InternalMarginLeft() + num;
		float num9 = (float)shape.Shadow().InternalMarginTop() + num;
		float num10 = (float)shape.Shadow().InternalMarginRight() + num;
		float num11 = (float)shape.Shadow().InternalMarginBottom() + num;
		float num12 = shape.CoordSizeWidth();
		float num13 = shape.CoordSizeHeight();
		// Maps the bounds from coordinate units into the inner area minus its margins, then scales
		// back by coordinate size over inner size. For example, X 0 and width 1000 with a
		// coordinate width of 1000, an inner width of 200 and margins of 10 give edges 10 and 190,
		// scale 5, and final X edges 50 and 950.
		float num14 = (width2 - num8) - num10;
		float num15 = (height2 - num9) - num11;
		float num16 = pointF2.X / num12;
		float num17 = num4 / num12;
		float num18 = pointF2.Y / num13;
		float num19 = num5 / num13;
		float num20 = (num14 * num16) + num8;
		float num21 = (num14 * num17) + num8;
		float num22 = (num15 * num18) + num9;
		float num23 = (num15 * num19) + num9;
		float scaleX;
		float scaleY;
		// A zero inner size falls back to a scale of 1 instead of dividing by zero.
		if (width2 == 0f)
		{
			scaleX = 1f;
		}
		else
		{
			scaleX = num12 / width2;
		}
		if (height2 == 0f)
		{
			scaleY = 1f;
		}
		else
		{
			scaleY = num13 / height2;
		}
		pointF2.X = (num20 * scaleX) + num;
		num4 = (num21 * scaleX) + num;
		pointF2.Y = (num22 * scaleY) - num;
		num5 = (num23 * scaleY) - num;
		System.Drawing.PointF[] pts = new System.Drawing.PointF[2];
		pts[0] = new System.Drawing.PointF(pointF2.X, pointF2.Y);
		pts[1] = new System.Drawing.PointF(num4, num5);
		// Width and height are re-derived from the two corners after the geometry transform.
		geometry.TransformPoints(pts, true);
		width = pts[1].X - pts[0].X;
		height = pts[1].Y - pts[0].Y;
		System.Drawing.SizeF sizeF2 = GetOrientedSize(shape, width, height, rotation);
		System.Drawing.PointF location = pts[0];
		// For sideways shapes, this re-centres the box for the swapped size. For example, a box
		// 100 wide and 40 high gives a shift of -30, so X gains 30 and Y loses 30.
		if (ImageLayout.IsSideways((ShapeObject2)shape))
		{
			float num28 = (height - width) * 0.5f;
			location = new System.Drawing.PointF(location.X - num28, location.Y + num28);
		}
		return new System.Drawing.RectangleF(location, sizeF2);
	}

	/// <summary>
	/// Moves specified rectangle using specified TextBoxAnchor.
	/// </summary>
	/// <param name="rect"> Rectangle to adjust.</param>
	/// <param name="textSize"> Text size for specified rectangle.</param>
	/// <param name="textAnchor">TextBoxAnchor value.</param>
	/// <returns>T A <see cref="System.Drawing.PointF"/>.</returns>
	private static System.Drawing.PointF GetAnchoredLocation(System.Drawing.RectangleF rect, System.Drawing.SizeF textSize, WelriTec.Fields.Shape.TextBoxAnchor textAnchor)
	{
		WelriTec.Fields.Shape.TextBoxAnchor anchor = textAnchor;
		System.Drawing.PointF location = rect.Location;
		System.Drawing.SizeF size = rect.Size;
		// The location only moves when the box is taller than the text. For example, with a box of
		// 100 and text of 40, Middle moves down 30 and Bottom moves down 60. Centred and baseline
		// anchors keep the top, and an unlisted value throws.
		if (size.Height > textSize.Height)
		{
			switch (anchor)
			{
				case WelriTec.Fields.Shape.TextBoxAnchor.Top:
					break;

				case WelriTec.Fields.Shape.TextBoxAnchor.Middle:
					location = new System.Drawing.PointF(location.X, location.Y + ((float)((size.Height - textSize.Height) * 0.5f)));
					break;

				case WelriTec.Fields.Shape.TextBoxAnchor.Bottom:
					location = new System.Drawing.PointF(location.X, location.Y + (size.Height - textSize.Height));
					break;

				case WelriTec.Fields.Shape.TextBoxAnchor.TopCentered:
				case WelriTec.Fields.Shape.TextBoxAnchor.MiddleCentered:
				case WelriTec.Fields.Shape.TextBoxAnchor.BottomCentered:
				case WelriTec.Fields.Shape.TextBoxAnchor.TopBaseline:
				case WelriTec.Fields.Shape.TextBoxAnchor.BottomBaseline:
				case WelriTec.Fields.Shape.TextBoxAnchor.TopCenteredBaseline:
				case WelriTec.Fields.Shape.TextBoxAnchor.BottomCenteredBaseline:
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		return location;
	}

	/// <summary>
	/// Gets the size oriented for the rotation of the shape.
	/// </summary>
	/// <param name="shape"> A <see cref="ShapeObject"/> object.</param>
	/// <param name="sourceWidth"> A <see cref="float"/> width.</param>
	/// <param name="sourceHeight"> A <see cref="float"/> height.</param>
	/// <param name="rotation"><see cref="float"/> rotation angle.</param>
	/// <returns> A <see cref="System.Drawing.SizeF"/> object.</returns>
	private static System.Drawing.SizeF GetOrientedSize(ShapeObject shape, float sourceWidth, float sourceHeight, float rotation)
	{
		float width = sourceWidth;
		float height = sourceHeight;
		// The XOR swaps only when exactly one of rotated text or a sideways shape is true, so a
		// sideways shape with rotated text keeps its size unswapped.
		if ((rotation != 0f) ^ ImageLayout.IsSideways((ShapeObject2)shape))
		{
			width = sourceHeight;
			height = sourceWidth;
		}
		return new System.Drawing.SizeF(width, height);
	}

	/// <summary>
	/// Gets the matrix of transformations needed to draw the rotated shape.
	/// </summary>
	/// <returns>Matrix of transformations.</returns>
	private TransformMatrix CreateRotationMatrix(float angle)
	{
		TransformMatrix matrix = new TransformMatrix();
		matrix.Rotate(angle, System.Drawing.Drawing2D.MatrixOrder.Append);
		// After the rotation about the origin, +90 is offset by the box height and -90 by the box
		// width, then everything moves to the box location.
		if (angle == 90f)
		{
			matrix.Translate(this.layoutBounds.Height, 0f, System.Drawing.Drawing2D.MatrixOrder.Append);
		}
		else if (angle == -90f)
		{
			matrix.Translate(0f, this.layoutBounds.Width, System.Drawing.Drawing2D.MatrixOrder.Append);
		}
		matrix.Translate(layoutBounds.X, layoutBounds.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
		return matrix;
	}

	/// <summary>
	/// Shared working rectangle: set by ComputeShapeBounds, resized by LayoutText, moved by
	/// ApplyAnchor, and read by CreateRotationMatrix and MeasureShape.
	/// </summary>
	private System.Drawing.RectangleF layoutBounds = System.Drawing.RectangleF.Empty;
	/// <summary>
	/// May be null; LayoutShape and HasHost check it, and LayoutText and ApplyAnchor are only
	/// reached after that check.
	/// </summary>
	private readonly IShapeLayout textLayout;

	/// <summary>
	/// Initializes a new instance of the <see cref="ShapeLayout"/> class.
	/// </summary>
	/// <param name="textBox">The associated text box layout.</param>
	internal ShapeLayout(IShapeLayout textBox)
	{
		textLayout = textBox;
	}

	internal static float GetRotation(ShapeObject shape)
	{
		// Uses the same flow cases as GetMarginExtent: top-to-bottom flows give 90, bottom-to-top
		// gives -90, and others give 0.
		switch (shape.Shadow().TextLayoutFlow())
		{
			case WelriTec.Fields.Shape.LayoutFlow.TopToBottomIdeographic:
			case WelriTec.Fields.Shape.LayoutFlow.TopToBottom:
				return 90f;

			case WelriTec.Fields.Shape.LayoutFlow.BottomToTop:
				return -90f;
		}
		return 0f;
	}

	internal bool HasHost()
	{
		// A missing text layout counts as not hosted.
		if (this.textLayout != null)
		{
			return this.textLayout.IsHosted();
		}
		return false;
	}
}
