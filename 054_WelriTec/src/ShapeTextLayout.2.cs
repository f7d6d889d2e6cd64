/*
 * Places a shape's text inside the shape. GetShapeRect maps the shape's bounds to a text
 * rectangle, the surface lays out the text within that size, and the resulting element gets a
 * rotation transform and a clip before it is appended to a container. The textRect field carries
 * state between these steps: LayoutShape sets it, CreateTextElement moves and widens it, and
 * CreateTransform reads it. MeasureShape reads it after calling LayoutShape. Vertical layout flows
 * become a rotation of 90 or -90 degrees, which also swaps width and height.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Fields;
using LayoutFlow = WelriTec.Fields.Shape.LayoutFlow;
using TextBoxAnchor = WelriTec.Fields.Shape.TextBoxAnchor;

internal class ShapeTextLayout
{
	private readonly ILayoutSurface surface;

	/// <summary>
	/// Stays Empty until LayoutShape gets past its early returns. A later call that returns early
	/// leaves the previous value in place.
	/// </summary>
	private RectangleF textRect;

	internal ShapeTextLayout(ILayoutSurface layoutSurface)
	{
		surface = layoutSurface;
		textRect = RectangleF.Empty;
	}

	/// <summary>
	/// Lays out into a throwaway container only to refresh textRect. For rotation 90, a 40x100 rect
	/// becomes 100x40, and with 5 on every margin this gives 110x50. The width is then raised to
	/// the shape's width if that is larger.
	/// </summary>
	internal SizeF MeasureShape(IShapeContext context)
	{
		IElementVisitor element = new IElementVisitor();
		LayoutShape(context, element);
		ITextBoxFormat textBox = context.GetShape().TextBox;
		SizeF size = textRect.Size;
		float degree = GetTextRotation(context.GetShape());
		if (degree == 90f || degree == -90f)
		{
			size = new SizeF(size.Height, size.Width);
		}
		float width = (float)(size.Width + textBox.GetLeftMargin() + textBox.GetRightMargin());
		float height = (float)(size.Height + textBox.GetTopMargin() + textBox.GetBottomMargin());
		double resultWidth;
		if (width > context.GetShape().Width)
		{
			resultWidth = width;
		}
		else
		{
			resultWidth = context.GetShape().Width;
		}
		return new SizeF((float)resultWidth, height);
	}

	internal void LayoutShape(IShapeContext context, IElementVisitor container)
	{
		if (surface == null)
		{
			return;
		}
		if (!surface.SupportsShape(context.GetShape()))
		{
			return;
		}
		ShapeObject autoShapeObject = context.GetShape();
		float rotation = GetTextRotation(autoShapeObject);
		textRect = GetShapeRect(context, rotation);
		float width = textRect.Width;
		IElementVisitor element = CreateTextElement(context);
		if (element == null)
		{
			return;
		}
		element.SetTransform(CreateTransform(rotation));
		ShapeSize2 insets = GetTextInsets(autoShapeObject);
		// The clip starts one start inset left of the origin and is widened by both insets, so
		// content lying within the insets beside the text rect is not cut.
		element.SetClip(Border2.FromRectangle(new RectangleF(0f - insets.GetStart(), 0f, insets.GetStart() + insets.GetEnd() + width, textRect.Height)));
		((IGeometryNode)container).Append((Document2)element);
	}

	/// <summary>
	/// Picks the margins that lie along the text flow: top and bottom for vertical flows, the
	/// reverse for bottom-to-top, and left and right otherwise. It adds 5 plus the stroke weight to
	/// each, so a margin of 7.2 with stroke 1 gives 13.2.
	/// </summary>
	private ShapeSize2 GetTextInsets(ShapeObject shape)
	{
		ITextBoxFormat textBox = shape.TextBox;
		LayoutFlow textFlow = textBox.GetLayoutFlow();
		float startMargin;
		float endMargin;
		switch (textFlow)
		{
		case LayoutFlow.TopToBottomIdeographic:
		case LayoutFlow.TopToBottom:
			startMargin = (float)textBox.GetTopMargin();
			endMargin = (float)textBox.GetBottomMargin();
			break;
		case LayoutFlow.BottomToTop:
			startMargin = (float)textBox.GetBottomMargin();
			endMargin = (float)textBox.GetTopMargin();
			break;
		default:
			startMargin = (float)textBox.GetLeftMargin();
			endMargin = (float)textBox.GetRightMargin();
			break;
		}
		float num = (float)(5.0 + shape.StrokeWeight);
		return new ShapeSize2(startMargin + num, endMargin + num);
	}

	internal bool HasSurface()
	{
		return surface?.IsActive() ?? false;
	}

	/// <summary>
	/// Relies on textRect having just been set by GetShapeRect in LayoutShape.
	/// </summary>
	private IElementVisitor CreateTextElement(IShapeContext context)
	{
		ShapeObject autoShapeObject = context.GetShape();
		float maxWidth = Math.Max(0f, textRect.Width);
		float maxHeight = Math.Max(0f, textRect.Height);
		float availableWidth;
		// With no wrapping and auto width, 0 is passed as the maximum width instead of the
		// rectangle's width.
		if (autoShapeObject.TextBox.GetWrapMode() == TextBoxWrapMode.None && autoShapeObject.TextBox.IsAutoWidth())
		{
			availableWidth = 0f;
		}
		else
		{
			availableWidth = maxWidth;
		}
		surface.SetMaxWidth(availableWidth);
		surface.SetMaxHeight(maxHeight);
		object content = surface.LayoutText(autoShapeObject, new TextMeasurer());
		// Anchoring may move textRect down, so its Y is saved first to measure the shift.
		float originalY = textRect.Y;
		AlignToAnchor(context.GetShape().TextBox.GetAnchor());
		Color color;
		if (autoShapeObject.Filled && autoShapeObject.Fill.FillType == 0)
		{
			color = autoShapeObject.FillColor;
		}
		else
		{
			color = Color.Empty;
		}
		// With fit-to-text set and no active surface, the rect takes the surface's measured size.
		// Otherwise it only ever grows in width to fit the measured text.
		if (autoShapeObject.IsFitTextboxToText && !HasSurface())
		{
			textRect = new RectangleF(textRect.Location, new SizeF(surface.GetWidth(), surface.GetHeight()));
		}
		else if (surface.GetWidth() > textRect.Width)
		{
			textRect = new RectangleF(textRect.Location, new SizeF(surface.GetWidth(), textRect.Height));
		}
		// The last argument is the rect height minus the anchor shift. A height of 100 moved from
		// Y 10 to Y 40 gives 70.
		return surface.CreateElement(content, new SizeF(surface.GetWidth(), surface.GetHeight()), textRect.Height - textRect.Y + originalY, color);
	}

	private void AlignToAnchor(TextBoxAnchor anchor)
	{
		PointF point = GetAnchoredLocation(textRect, new SizeF(surface.GetWidth(), surface.GetHeight()), anchor);
		textRect = new RectangleF(point, textRect.Size);
	}

	internal static RectangleF GetShapeRect(IShapeContext context, float rotation)
	{
		RectangleF bounds = context.GetBounds();
		IShapeGeometry geometry = context.GetGeometry();
		ShapeObject autoShapeObject = context.GetShape();
		float strokeWeight = (float)autoShapeObject.StrokeWeight;
		// Strokes of weight 1 or less, and unstroked shapes, add nothing. Otherwise half the
		// stroke is added to each margin.
		if (strokeWeight <= 1f || !autoShapeObject.Stroked)
		{
			strokeWeight = 0f;
		}
		float halfStroke = strokeWeight * 0.5f;
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float right = x + width;
		float bottom = y + height;
		float contextWidth = context.GetSize().Width;
		float contextHeight = context.GetSize().Height;
		float leftInset = (float)autoShapeObject.TextBox.GetLeftMargin() + halfStroke;
		float topInset = (float)autoShapeObject.TextBox.GetTopMargin() + halfStroke;
		float rightInset = (float)autoShapeObject.TextBox.GetRightMargin() + halfStroke;
		float bottomInset = (float)autoShapeObject.TextBox.GetBottomMargin() + halfStroke;
		float coordWidth = autoShapeObject.CoordSizeWidth;
		float coordHeight = autoShapeObject.CoordSizeHeight;
		float innerWidth = contextWidth - leftInset - rightInset;
		float innerHeight = contextHeight - topInset - bottomInset;
		// Bounds are in the shape's coordinate space. They are mapped into the inset area, then
		// scaled by coordSize over size. With size 200, margins of 10, coord width 1000 and bounds
		// from 0 to 1000, the inset area is 180 wide, the edges land at 10 and 190, and scaling by
		// 5 gives 50 and 950.
		float scaledLeft = innerWidth * (x / coordWidth) + leftInset;
		float scaledRight = innerWidth * (right / coordWidth) + leftInset;
		float scaledTop = innerHeight * (y / coordHeight) + topInset;
		float scaledBottom = innerHeight * (bottom / coordHeight) + topInset;
		float scaleX = (contextWidth == 0f) ? 1f : (coordWidth / contextWidth);
		float scaleY = (contextHeight == 0f) ? 1f : (coordHeight / contextHeight);
		x = scaledLeft * scaleX + halfStroke;
		right = scaledRight * scaleX + halfStroke;
		y = scaledTop * scaleY - halfStroke;
		bottom = scaledBottom * scaleY - halfStroke;
		PointF[] points = new PointF[2];
		points[0] = new PointF(x, y);
		points[1] = new PointF(right, bottom);
		geometry.TransformPoints(points, true);
		width = points[1].X - points[0].X;
		height = points[1].Y - points[0].Y;
		SizeF size = GetRotatedSize(autoShapeObject, width, height, rotation);
		PointF location = points[0];
		// Shifts the corner by half of height minus width. When swapped axes alone swap the size,
		// this keeps the centre in place: 40x100 gives a shift of 30 and a 100x40 rect around the
		// same centre.
		if (IShapeGeometry.HasSwappedAxes(autoShapeObject))
		{
			float shift = (height - width) * 0.5f;
			location = new PointF(location.X - shift, location.Y + shift);
		}
		return new RectangleF(location, size);
	}

	/// <summary>
	/// Only Middle and Bottom move the rectangle, and nothing moves when the content is at least as
	/// tall as the bounds. With height 100 and content 40, Middle moves the rect down 30 and Bottom
	/// moves it down 60. An anchor not listed throws.
	/// </summary>
	private static PointF GetAnchoredLocation(RectangleF bounds, SizeF contentSize, TextBoxAnchor anchor)
	{
		SizeF size = bounds.Size;
		PointF location = bounds.Location;
		if (size.Height <= contentSize.Height)
		{
			return location;
		}
		switch (anchor)
		{
		case TextBoxAnchor.Top:
		case TextBoxAnchor.TopCentered:
		case TextBoxAnchor.MiddleCentered:
		case TextBoxAnchor.BottomCentered:
		case TextBoxAnchor.TopBaseline:
		case TextBoxAnchor.BottomBaseline:
		case TextBoxAnchor.TopCenteredBaseline:
		case TextBoxAnchor.BottomCenteredBaseline:
			return location;
		case TextBoxAnchor.Middle:
			return new PointF(location.X, location.Y + (size.Height - contentSize.Height) * 0.5f);
		case TextBoxAnchor.Bottom:
			return new PointF(location.X, location.Y + (size.Height - contentSize.Height));
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	internal static float GetTextRotation(ShapeObject shape)
	{
		switch (shape.TextBox.GetLayoutFlow())
		{
		case LayoutFlow.TopToBottomIdeographic:
		case LayoutFlow.TopToBottom:
			return 90f;
		case LayoutFlow.BottomToTop:
			return -90f;
		default:
			return 0f;
		}
	}

	/// <summary>
	/// Swaps when exactly one of rotation and swapped axes applies, so the two together cancel out.
	/// </summary>
	private static SizeF GetRotatedSize(ShapeObject shape, float width, float height, float rotation)
	{
		float resultWidth = width;
		float resultHeight = height;
		if ((rotation != 0f) ^ IShapeGeometry.HasSwappedAxes(shape))
		{
			resultWidth = height;
			resultHeight = width;
		}
		return new SizeF(resultWidth, resultHeight);
	}

	/// <summary>
	/// Each step is appended after the previous one. The translate by height for 90 degrees, or by
	/// width for -90 degrees, brings the rotated box back to start at the origin before it is moved
	/// to textRect's location.
	/// </summary>
	private TransformMatrix CreateTransform(float rotation)
	{
		TransformMatrix matrix = new TransformMatrix();
		matrix.Rotate(rotation, MatrixOrder.Append);
		if (rotation == 90f)
		{
			matrix.Translate(textRect.Height, 0f, MatrixOrder.Append);
		}
		else if (rotation == -90f)
		{
			matrix.Translate(0f, textRect.Width, MatrixOrder.Append);
		}
		matrix.Translate(textRect.X, textRect.Y, MatrixOrder.Append);
		return matrix;
	}
}
