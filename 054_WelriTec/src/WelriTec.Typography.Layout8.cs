/*
 * Lays out the text inside a shape. It maps the shape's text rectangle into drawing coordinates,
 * lets the ShapeSettings object size and build the content, aligns it vertically, and wraps it in
 * a group carrying a rotation for vertical text flows. ArrangeShape is the entry point and stores
 * the computed rectangle in textBounds. CreateTextGroup, AlignText and CreateRotationMatrix then
 * read and update that rectangle in that order. MeasureShape runs the same arrangement into a
 * throwaway group only to read textBounds back and add padding.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec.Fields;

internal class ShapeTextLayout
{
	/// <summary>
	/// May be null; then ArrangeShape does nothing and IsAvailable is false.
	/// </summary>
	private readonly ShapeSettings settings;

	/// <summary>
	/// Shared working rectangle, set by ArrangeShape and then moved and resized by AlignText and
	/// CreateTextGroup, so it reflects the last arrangement.
	/// </summary>
	private RectangleF textBounds = RectangleF.Empty;

	internal ShapeTextLayout(ShapeSettings shapeSettings)
	{
		settings = shapeSettings;
	}

	/// <summary>
	/// Arranging first is required because the size is read from textBounds; if ArrangeShape's
	/// condition fails, the previous or empty rectangle is used.
	/// </summary>
	internal SizeF MeasureShape(GameContext context)
	{
		ElementGroup group = new ElementGroup();
		ArrangeShape(context, group);
		TextBoxPadding textBox = context.qix().TextBox;
		SizeF size = textBounds.Size;
		float angle = GetRotationAngle(context.qix());
		// GetRotationAngle yields only 0 or ±90, so these are the only cases that need width and
		// height swapped.
		if (angle == 90f || angle == -90f)
		{
			size = new SizeF(size.Height, size.Width);
		}
		float width = (float)(size.Width + textBox.aejw() + textBox.aejy());
		float height = (float)(size.Height + textBox.aejz() + textBox.aekb());
		// Width never drops below the shape's own width: 80 of text plus 7 and 7 padding gives 94,
		// which is raised to a 120-wide shape. Height is not clamped.
		double resultWidth = ((!(width > context.qix().Width)) ? ((double)context.qix().Width) : ((double)width));
		return new SizeF((float)resultWidth, height);
	}

	internal void ArrangeShape(GameContext context, ElementGroup container)
	{
		if (settings != null && settings.__n5feceb66ffc86f38d952786c(context.qix()))
		{
			ShapeObject shape = context.qix();
			float angle = GetRotationAngle(shape);
			textBounds = ComputeTextRectangle(context, angle);
			// Width is read before CreateTextGroup may widen textBounds, so the frame added below
			// keeps this earlier width.
			float width = textBounds.Width;
			ElementGroup group = CreateTextGroup(context);
			if (group != null)
			{
				group.__n454f63ac30c8322997ef025e(CreateRotationMatrix(angle));
				Vector2D insets = GetTextInsets(shape);
				// The frame spans from minus the start inset to the width plus the end inset,
				// covering the text and both insets.
				group.__n454f63ac30c8322997ef025e(DrawingElement.__n1253e9373e781b7500266caa(new RectangleF(0f - insets.X(), 0f, insets.X() + insets.Y() + width, textBounds.Height)));
				((ElementContainer)container).__n454f63ac30c8322997ef025e(group);
			}
		}
	}

	/// <summary>
	/// Picks the inset pair along the text flow: vertical padding values for top-to-bottom flows,
	/// the same pair swapped for bottom-to-top, horizontal otherwise. Both get the stroke weight
	/// plus 5 added, so padding 7.2 with stroke 1 gives 13.2.
	/// </summary>
	private Vector2D GetTextInsets(ShapeObject shape)
	{
		TextBoxPadding textBox = shape.TextBox;
		float start;
		float end;
		switch (textBox.aeka())
		{
		case WelriTec.Fields.Shape.LayoutFlow.TopToBottom:
		case WelriTec.Fields.Shape.LayoutFlow.TopToBottomIdeographic:
			start = (float)textBox.aejz();
			end = (float)textBox.aekb();
			break;
		case WelriTec.Fields.Shape.LayoutFlow.BottomToTop:
			start = (float)textBox.aekb();
			end = (float)textBox.aejz();
			break;
		default:
			start = (float)textBox.aejw();
			end = (float)textBox.aejy();
			break;
		}
		float strokeOffset = (float)((double)shape.StrokeWeight + 5.0);
		return new Vector2D(start + strokeOffset, end + strokeOffset);
	}

	internal bool IsAvailable
	{
		get
		{
			if (settings != null)
			{
				return settings.__n4e07408562bedb8b60ce05c1();
			}
			return false;
		}
	}

	/// <summary>
	/// Gives settings the available size, builds the content, then aligns and resizes textBounds
	/// from the size settings reports before producing the group.
	/// </summary>
	private ElementGroup CreateTextGroup(GameContext context)
	{
		ShapeObject shape = context.qix();
		float maxWidth = Math.Max(0f, textBounds.Width);
		float maxHeight = Math.Max(0f, textBounds.Height);
		// When the wrap mode is None and aekc is set, 0 is passed instead of the available width.
		settings.__n6b86b273ff34fce19d6b804e((shape.TextBox.aejx() == TextWrapMode.None && shape.TextBox.aekc()) ? 0f : maxWidth);
		settings.__n5feceb66ffc86f38d952786c(maxHeight);
		object content = settings.__n5feceb66ffc86f38d952786c(shape, new RenderTarget());
		float y = textBounds.Y;
		AlignText(context.qix().TextBox.aekd());
		Color fillColor = Color.Empty;
		// Only a filled shape whose fill type is 0 passes its fill color; otherwise Color.Empty is
		// used.
		if (shape.Filled && shape.Fill.FillType == 0)
		{
			fillColor = shape.FillColor;
		}
		// Fit-to-text replaces the rectangle with the measured size; otherwise only a wider
		// measured width enlarges it.
		if (shape.IsFitTextboxToText && !IsAvailable)
		{
			textBounds = new RectangleF(textBounds.Location, new SizeF(settings.__nd4735e3a265e16eee03f5971(), settings.__n5feceb66ffc86f38d952786c()));
		}
		else if (settings.__nd4735e3a265e16eee03f5971() > textBounds.Width)
		{
			textBounds = new RectangleF(textBounds.Location, new SizeF(settings.__nd4735e3a265e16eee03f5971(), textBounds.Height));
		}
		// The height argument is the rectangle height minus the shift AlignText applied: height
		// 100 moved down 30 gives 70.
		return settings.__n5feceb66ffc86f38d952786c(content, new SizeF(settings.__nd4735e3a265e16eee03f5971(), settings.__n5feceb66ffc86f38d952786c()), textBounds.Height - textBounds.Y + y, fillColor);
	}

	private void AlignText(AnchorAlignment alignment)
	{
		PointF pointF = GetAlignedLocation(textBounds, new SizeF(settings.__nd4735e3a265e16eee03f5971(), settings.__n5feceb66ffc86f38d952786c()), alignment);
		textBounds = new RectangleF(pointF, textBounds.Size);
	}

	/// <summary>
	/// Maps the shape's text rectangle from CoordSize units into the shape's padded area, then
	/// through the layout transform. With width 200, paddings 10 and coord width 1000, a span from
	/// 0 to 1000 maps to 10 and 190 before scaling.
	/// </summary>
	internal static RectangleF ComputeTextRectangle(GameContext context, float angle)
	{
		RectangleF textRect = context.qiy();
		ShapeLayout layout = context.qik();
		ShapeObject shape = context.qix();
		float strokeWeight = (float)shape.StrokeWeight;
		// Strokes of 1 or less, or unstroked shapes, add no half-stroke to the padding.
		if (strokeWeight <= 1f || !shape.Stroked)
		{
			strokeWeight = 0f;
		}
		float halfStroke = strokeWeight * 0.5f;
		float left = textRect.X;
		float top = textRect.Y;
		float width = textRect.Width;
		float height = textRect.Height;
		float right = left + width;
		float bottom = top + height;
		float shapeWidth = context.qja().Width;
		float shapeHeight = context.qja().Height;
		float leftPadding = (float)shape.TextBox.aejw() + halfStroke;
		float topPadding = (float)shape.TextBox.aejz() + halfStroke;
		float rightPadding = (float)shape.TextBox.aejy() + halfStroke;
		float bottomPadding = (float)shape.TextBox.aekb() + halfStroke;
		float coordWidth = shape.CoordSizeWidth;
		float coordHeight = shape.CoordSizeHeight;
		float innerWidth = shapeWidth - leftPadding - rightPadding;
		float innerHeight = shapeHeight - topPadding - bottomPadding;
		float startX = innerWidth * (left / coordWidth) + leftPadding;
		float endX = innerWidth * (right / coordWidth) + leftPadding;
		float startY = innerHeight * (top / coordHeight) + topPadding;
		float endY = innerHeight * (bottom / coordHeight) + topPadding;
		float scaleX = ((shapeWidth == 0f) ? 1f : (coordWidth / shapeWidth));
		float scaleY = ((shapeHeight == 0f) ? 1f : (coordHeight / shapeHeight));
		PointF[] corners = new PointF[2]
		{
			new PointF(startX * scaleX + halfStroke, startY * scaleY - halfStroke),
			new PointF(endX * scaleX + halfStroke, endY * scaleY - halfStroke)
		};
		layout.TransformPoints(corners, true);
		width = corners[1].X - corners[0].X;
		height = corners[1].Y - corners[0].Y;
		SizeF size = GetTextSize(shape, width, height, angle);
		PointF location = corners[0];
		// At angle 0 a sideways shape keeps its center: width 40 and height 100 give offset 30,
		// moving the location left 30 and down 30 to match the swapped 100 by 40 size.
		if (ShapeLayout.IsRotatedSideways(shape))
		{
			float offset = (height - width) * 0.5f;
			location = new PointF(location.X - offset, location.Y + offset);
		}
		return new RectangleF(location, size);
	}

	/// <summary>
	/// Returns the location unchanged when the text fills the height. Middle adds half the slack
	/// and Bottom all of it, so height 100 with text 40 gives +30 or +60. Centered and baseline
	/// anchors stay at the top, and any other value throws.
	/// </summary>
	private static PointF GetAlignedLocation(RectangleF bounds, SizeF textSize, AnchorAlignment alignment)
	{
		SizeF size = bounds.Size;
		PointF location = bounds.Location;
		if (size.Height <= textSize.Height)
		{
			return location;
		}
		switch (alignment)
		{
		case AnchorAlignment.Top:
		case AnchorAlignment.TopCentered:
		case AnchorAlignment.MiddleCentered:
		case AnchorAlignment.BottomCentered:
		case AnchorAlignment.TopBaseline:
		case AnchorAlignment.BottomBaseline:
		case AnchorAlignment.TopCenteredBaseline:
		case AnchorAlignment.BottomCenteredBaseline:
			return location;
		case AnchorAlignment.Middle:
			return new PointF(location.X, location.Y + (size.Height - textSize.Height) * 0.5f);
		case AnchorAlignment.Bottom:
			return new PointF(location.X, location.Y + (size.Height - textSize.Height));
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// Bottom-to-top flow gives -90, the top-to-bottom flows give 90, and any other flow gives 0.
	/// </summary>
	internal static float GetRotationAngle(ShapeObject shape)
	{
		object obj;
		switch (shape.TextBox.aeka())
		{
		default:
			return 0f;
		case WelriTec.Fields.Shape.LayoutFlow.BottomToTop:
			obj = -90f;
			break;
		case WelriTec.Fields.Shape.LayoutFlow.TopToBottom:
		case WelriTec.Fields.Shape.LayoutFlow.TopToBottomIdeographic:
			obj = 90f;
			break;
		}
		return (float)obj;
	}

	private static SizeF GetTextSize(ShapeObject shape, float textWidth, float textHeight, float angle)
	{
		float width;
		float height;
		// Swaps only when exactly one of a nonzero angle and a sideways shape holds; both together
		// cancel out.
		if ((angle != 0f) ^ ShapeLayout.IsRotatedSideways(shape))
		{
			width = textHeight;
			height = textWidth;
		}
		else
		{
			width = textWidth;
			height = textHeight;
		}
		return new SizeF(width, height);
	}

	/// <summary>
	/// The angle step comes first. For 90 an offset of the text height along x follows, and for -90
	/// an offset of the width along y. The offset to the text location comes last, and Append keeps
	/// that order.
	/// </summary>
	private TransformMatrix CreateRotationMatrix(float angle)
	{
		TransformMatrix matrix = new TransformMatrix();
		matrix.__n2c624232cdd221771294dfbb(angle, MatrixOrder.Append);
		if (angle == 90f)
		{
			matrix.__n2c624232cdd221771294dfbb(textBounds.Height, 0f, MatrixOrder.Append);
		}
		else if (angle == -90f)
		{
			matrix.__n2c624232cdd221771294dfbb(0f, textBounds.Width, MatrixOrder.Append);
		}
		matrix.__n2c624232cdd221771294dfbb(textBounds.X, textBounds.Y, MatrixOrder.Append);
		return matrix;
	}
}
