internal partial class DocumentRenderer : ElementVisitor
{
	/// <summary>
	/// Draw on a specified graphics object beginning with a zoom factor of 100%. Default value for the DPI of the graphics object is used.
	/// </summary>
	/// <param name="element">The element to be printed.</param>
	/// <param name="graphics">The graphics object that should be used for rendering</param>
	public void RenderPage(IVisitable element, global::System.Drawing.Graphics graphics)
	{
		// Both arguments are checked before the page unit or scale is touched, so a null argument
		// throws with the graphics object unchanged.
		if (element == null)
		{
			throw new global::System.ArgumentNullException("element");
		}
		if (graphics == null)
		{
			throw new global::System.ArgumentNullException("graphics");
		}
		// The caller's page unit and scale are saved, then forced to points at scale 1 so every
		// coordinate the Visit methods draw is read as points; both are put back once Accept has
		// returned.
		global::System.Drawing.GraphicsUnit a = graphics.PageUnit;
		graphics.PageUnit = global::System.Drawing.GraphicsUnit.Point;
		float b = graphics.PageScale;
		graphics.PageScale = 1f;
		// The graphics object is kept in a field because the Visit methods, BeginRender and
		// EndRender all draw through it rather than through a parameter.
		this.graphics = graphics;
		// defaultFont holds a fresh GraphicsStateScope for the whole visit; VisitText hands it to
		// FontFactory.CreateFont, and the using block disposes it after Accept returns.
		using (this.defaultFont = new GraphicsStateScope())
		{
			element.Accept(this);
		}
		graphics.PageScale = b;
		graphics.PageUnit = a;
	}

	/// <summary>
	/// Draw on a specified graphics object beginning with the specified top-left corner location and at a zoom factor of 100%. Default value for the DPI of the graphics object is used.
	/// </summary>
	/// <param name="element">The element to be printed.</param>
	/// <param name="graphics">The graphics object that should be used for rendering</param>
	/// <param name="topLeftLocation">Point struct that specifies the top-left corner of the rendering area.</param>
	public void RenderPageAt(IVisitable element, global::System.Drawing.Graphics graphics, global::System.Drawing.PointF topLeftLocation)
	{
		if (element == null)
		{
			throw new global::System.ArgumentNullException("element");
		}
		if (graphics == null)
		{
			throw new global::System.ArgumentNullException("graphics");
		}
		global::System.Drawing.GraphicsUnit a = graphics.PageUnit;
		graphics.PageUnit = global::System.Drawing.GraphicsUnit.Point;
		float b = graphics.PageScale;
		graphics.PageScale = 1f;
		this.graphics = graphics;
		// offset is read by BeginRender, which prepends a translation by it only for an item with
		// its own transform while the graphics transform is identity. The field keeps this value
		// after the call, so later renders on the same instance also see it.
		this.offset = topLeftLocation;
		using (this.defaultFont = new GraphicsStateScope())
		{
			element.Accept(this);
		}
		graphics.PageScale = b;
		graphics.PageUnit = a;
	}

	/// <summary>
	/// Draw all elements to the System.Windows.Media.DrawingContext object.
	/// </summary>
	/// <param name="element">The element to be printed.</param>
	/// <param name="graphics">The graphics object that should be used for rendering</param>
	/// <param name="drawingContext">The System.Windows.Media.DrawingContext object.</param>
	public void RenderPageToWpf(IVisitable element, global::System.Drawing.Graphics graphics, global::System.Windows.Media.DrawingContext drawingContext)
	{
		if (element == null)
		{
			throw new global::System.ArgumentNullException("element");
		}
		if (graphics == null)
		{
			throw new global::System.ArgumentNullException("graphics");
		}
		global::System.Drawing.GraphicsUnit a = graphics.PageUnit;
		graphics.PageUnit = global::System.Drawing.GraphicsUnit.Point;
		float b = graphics.PageScale;
		graphics.PageScale = 1f;
		this.graphics = graphics;
		// With a non-null drawingContext, wpfContext wraps it and the fill, stroke, picture and
		// transform steps mirror their drawing into it; with null, nothing is assigned here and
		// only graphics is drawn to.
		if (drawingContext != null)
		{
			this.wpfContext = new DrawingContextAdapter(drawingContext);
		}
		using (this.defaultFont = new GraphicsStateScope())
		{
			element.Accept(this);
		}
		graphics.PageScale = b;
		graphics.PageUnit = a;
	}

	/// <summary>
	/// Calculates the rectangle required to render the specified element on the graphics device that has the specified properties.
	/// </summary>
	/// <param name="element">Element being rendered.</param>
	/// <param name="resolution">resolution being used to rendered item.</param>
	/// <param name="graphics">Graphics object used to render.</param>
	/// <param name="x">X coordinate of Point on graphics device.</param>
	/// <param name="y">Y coordinate of Point on graphics device.</param>
	/// <param name="scale">The scale factor to apply when rendering.</param>
	/// <returns>Rectangle required to display element.</returns>
	public global::System.Drawing.SizeF MeasureScaledSize(IVisitable element, global::System.Drawing.SizeF resolution, global::System.Drawing.Graphics graphics, float x, float y, float scale)
	{
		if (element == null)
		{
			throw new global::System.ArgumentNullException("element");
		}
		if (graphics == null)
		{
			throw new global::System.ArgumentNullException("graphics");
		}
		if (scale <= 0f)
		{
			throw new global::System.ArgumentOutOfRangeException("scale");
		}
		// The location matrix places the element at (x, y) over the current transform; the scale
		// is prepended so it acts on element coordinates before that placement.
		global::System.Drawing.Drawing2D.Matrix matrix = DocumentRenderer.CreateLocationMatrix(graphics, x, y);
		matrix.Scale(scale, scale, global::System.Drawing.Drawing2D.MatrixOrder.Prepend);
		// The caller's transform is saved here and restored after RenderPage, so the element is
		// drawn with the scaled matrix while the caller keeps its own transform.
		global::System.Drawing.Drawing2D.Matrix transform = graphics.Transform;
		graphics.Transform = matrix;
		this.RenderPage(element, graphics);
		graphics.Transform = transform;
		// RenderPage has already restored the caller's page unit and scale, so resolution is
		// divided by the point size of one caller page unit. With unit Point at PageScale 2,
		// resolution 100x50 becomes 50x25, and a scale of 1.5 gives 75x37.5.
		global::System.Drawing.PointF d = DocumentRenderer.FromPageUnits(resolution.ToPointF(), graphics);
		return new global::System.Drawing.SizeF(d.X * scale, d.Y * scale);
	}

	/// <summary>
	/// Calculates the zoom to apply to specified element for image to fit on graphics device with specified properties and dimensions.
	/// </summary>
	/// <param name="element">Element being rendered.</param>
	/// <param name="resolution">resolution being used to rendered item.</param>
	/// <param name="graphics">Graphics object used to render.</param>
	/// <param name="x">X coordinate of Point on graphics device.</param>
	/// <param name="y">Y coordinate of Point on graphics device.</param>
	/// <param name="desiredWidth">Desired width of image.</param>
	/// <param name="desiredHeight">Desired height of image.</param>
	/// <returns>Zoom factor to scale image with.</returns>
	public float ComputeFitScale(IVisitable element, global::System.Drawing.SizeF resolution, global::System.Drawing.Graphics graphics, float x, float y, float desiredWidth, float desiredHeight)
	{
		if (element == null)
		{
			throw new global::System.ArgumentNullException("element");
		}
		if (graphics == null)
		{
			throw new global::System.ArgumentNullException("graphics");
		}
		if (desiredWidth <= 0f)
		{
			throw new global::System.ArgumentOutOfRangeException("desiredWidth");
		}
		if (desiredHeight <= 0f)
		{
			throw new global::System.ArgumentOutOfRangeException("desiredHeight");
		}
		global::System.Drawing.Drawing2D.Matrix matrix = DocumentRenderer.CreateLocationMatrix(graphics, x, y);
		// The desired size is converted to points and divided by resolution per axis; the smaller
		// ratio is kept so both sides fit. Desired 200x100 points against resolution 400x100 gives
		// 0.5 and 1, so 0.5 is returned.
		global::System.Drawing.PointF pointF = DocumentRenderer.ToPageUnits(new global::System.Drawing.PointF(desiredWidth, desiredHeight), graphics);
		float scaleX = pointF.X / resolution.Width;
		float scaleY = pointF.Y / resolution.Height;
		// Under float division a zero resolution dimension yields an infinite ratio for that axis,
		// so Min picks the other axis.
		float num = global::System.Math.Min(scaleX, scaleY);
		matrix.Scale(num, num, global::System.Drawing.Drawing2D.MatrixOrder.Prepend);
		global::System.Drawing.Drawing2D.Matrix transform = graphics.Transform;
		graphics.Transform = matrix;
		// The element is also drawn at the computed scale as part of this call, not only measured.
		this.RenderPage(element, graphics);
		graphics.Transform = transform;
		return num;
	}

	/// <summary>
	/// Keeps the rotation and scale elements of the current transform but replaces its offset with
	/// that offset converted to points, then prepends a translation by (x, y) converted the same
	/// way, so the translation acts in element space before the existing linear part.
	/// </summary>
	private static global::System.Drawing.Drawing2D.Matrix CreateLocationMatrix(global::System.Drawing.Graphics graphics, float x, float y)
	{
		global::System.Drawing.Drawing2D.Matrix transform = graphics.Transform;
		global::System.Drawing.PointF a = new global::System.Drawing.PointF(transform.OffsetX, transform.OffsetY);
		global::System.Drawing.PointF point = DocumentRenderer.ToPageUnits(a, graphics);
		float[] elements = transform.Elements;
		global::System.Drawing.Drawing2D.Matrix matrix = new global::System.Drawing.Drawing2D.Matrix(elements[0], elements[1], elements[2], elements[3], point.X, point.Y);
		global::System.Drawing.PointF point2 = DocumentRenderer.ToPageUnits(new global::System.Drawing.PointF(x, y), graphics);
		matrix.Translate(point2.X, point2.Y, global::System.Drawing.Drawing2D.MatrixOrder.Prepend);
		return matrix;
	}

	/// <summary>
	/// Converts a value given in the graphics' current PageUnit into points and then multiplies by
	/// PageScale; the result depends on the unit and scale in force at the moment of the call.
	/// </summary>
	private static global::System.Drawing.PointF ToPageUnits(global::System.Drawing.PointF point, global::System.Drawing.Graphics graphics)
	{
		switch (graphics.PageUnit)
		{
		// World and Point values are taken as points already and only the PageScale multiplication
		// applies.
		case global::System.Drawing.GraphicsUnit.World:
		case global::System.Drawing.GraphicsUnit.Point:
			break;
		case global::System.Drawing.GraphicsUnit.Display:
			// For Display, a fixed 100 DPI is used when both device DPI values are at least 300;
			// below that the device's own DpiX and DpiY are used.
			if (graphics.DpiX >= 300f && graphics.DpiY >= 300f)
			{
				point.X = (float)UnitConverter.PixelsToPoints((double)point.X, 100.0);
				point.Y = (float)UnitConverter.PixelsToPoints((double)point.Y, 100.0);
			}
			else
			{
				point.X = (float)UnitConverter.PixelsToPoints((double)point.X, (double)graphics.DpiX);
				point.Y = (float)UnitConverter.PixelsToPoints((double)point.Y, (double)graphics.DpiY);
			}
			break;
		case global::System.Drawing.GraphicsUnit.Pixel:
			point.X = (float)UnitConverter.PixelsToPoints((double)point.X, (double)graphics.DpiX);
			point.Y = (float)UnitConverter.PixelsToPoints((double)point.Y, (double)graphics.DpiY);
			break;
		case global::System.Drawing.GraphicsUnit.Inch:
			point.X = (float)UnitConverter.InchesToPoints(point.X);
			point.Y = (float)UnitConverter.InchesToPoints(point.Y);
			break;
		case global::System.Drawing.GraphicsUnit.Document:
			// Document values are converted as pixels at a fixed 300 DPI.
			point.X = (float)UnitConverter.PixelsToPoints((double)point.X, 300.0);
			point.Y = (float)UnitConverter.PixelsToPoints((double)point.Y, 300.0);
			break;
		case global::System.Drawing.GraphicsUnit.Millimeter:
			point.X = (float)UnitConverter.MillimetersToPoints((double)point.X);
			point.Y = (float)UnitConverter.MillimetersToPoints((double)point.Y);
			break;
		default:
			// Any unit outside the listed cases throws instead of returning an unconverted value.
			throw new global::System.InvalidOperationException("The selected unit is not recognized");
		}
		// With unit Point and PageScale 2, the input (3, 4) comes back as (6, 8).
		return new global::System.Drawing.PointF(point.X * graphics.PageScale, point.Y * graphics.PageScale);
	}

	/// <summary>
	/// Divides each coordinate by the point size of one page unit, the inverse of ToPageUnits for
	/// these linear units: with unit Point at PageScale 2, one unit is 2 points, so (6, 8) becomes
	/// (3, 4).
	/// </summary>
	private static global::System.Drawing.PointF FromPageUnits(global::System.Drawing.PointF point, global::System.Drawing.Graphics graphics)
	{
		global::System.Drawing.PointF unit = DocumentRenderer.ToPageUnits(new global::System.Drawing.PointF(1f, 1f), graphics);
		return new global::System.Drawing.PointF(point.X / unit.X, point.Y / unit.Y);
	}

	/// <summary>
	/// Prints a text item.
	/// </summary>
	/// <param name="text">Text item to print.</param>
	public override void VisitText(TextItem text)
	{
		// Text with a font size below 0.1 is skipped before BeginRender, so nothing is pushed and
		// no EndRender is owed.
		if (text.GetFont().GetSize() < 0.1f)
		{
			return;
		}
		this.BeginRender(text);
		global::System.Drawing.PointF location = new global::System.Drawing.PointF(text.GetX(), text.GetY());
		// Fill and outline are checked independently: text with both is filled and then outlined
		// on top, and text with neither only pushes and pops graphics state.
		if (ColorValue.Differs(text.GetFillColor(), ColorValue.Empty))
		{
			SolidColorSource colorSource = new SolidColorSource(text.GetFillColor());
			using (global::System.Drawing.Brush brush = BrushFactory.CreateBrush((IFontSource)colorSource))
			{
				using (global::System.Drawing.Font font = FontFactory.CreateFont(text.GetFont(), this.defaultFont))
				{
					// stringFormat is the shared static format built in the static constructor, so
					// drawn and outlined text use the same layout rules.
					this.graphics.DrawString(text.GetText(), font, brush, location, stringFormat);
				}
			}
		}
		if (ColorValue.Differs(text.GetOutlineColor(), ColorValue.Empty))
		{
			using (global::System.Drawing.Drawing2D.GraphicsPath graphicsPath = new global::System.Drawing.Drawing2D.GraphicsPath())
			{
				using (global::System.Drawing.Font font2 = FontFactory.CreateFont(text.GetFont(), this.defaultFont))
				{
					// The path's em size is taken straight from the text font's size, and the
					// font's style flags are cast to the int AddString expects.
					graphicsPath.AddString(text.GetText(), font2.FontFamily, (int)font2.Style, text.GetFont().GetSize(), location, stringFormat);
				}
				ImageSource penSource = new ImageSource(text.GetOutlineColor());
				using (global::System.Drawing.Pen pen = PenFactory.CreatePen(penSource))
				{
					this.graphics.DrawPath(pen, graphicsPath);
				}
			}
		}
		this.EndRender(text);
	}

	public override void VisitShape(ElementNode node)
	{
		// Opens a state, transform and clip scope that only VisitLine closes; calling one without
		// the other leaves the stacks uneven, and a Pop on an empty Stack throws
		// InvalidOperationException.
		this.BeginRender(node);
	}

	public override void VisitLine(ElementNode node)
	{
		this.EndRender(node);
	}

	public override void VisitPath(Shape2 shape)
	{
		// Opens the render scope for the shape and starts its path in geometryBuilder;
		// VisitFilledPath later ends the path and closes the scope, so the two must arrive in that
		// order.
		this.BeginRender(shape);
		((ElementVisitor)this.geometryBuilder).VisitPath(shape);
	}

	/// <summary>
	/// Fills and strokes the path built for a shape.
	/// </summary>
	/// <param name="shape">Shape to print.</param>
	public override void VisitFilledPath(Shape2 shape)
	{
		// The path is ended before Path() and Geometry() are read, so the fill, stroke and WPF
		// geometry see the finished shape.
		this.geometryBuilder.EndPath(shape);
		if (shape.GetFill() != null)
		{
			using (global::System.Drawing.Brush brush = BrushFactory.CreateBrush(shape.GetFill()))
			{
				this.graphics.FillPath(brush, this.geometryBuilder.Path());
				if (this.wpfContext != null)
				{
					// The WPF fill passes a null pen so only the interior is drawn; the stroke
					// below passes a null brush so only the outline is drawn.
					this.wpfContext.DrawGeometry(BrushFactory.CreateWpfBrush(shape.GetFill()), (global::System.Windows.Media.Pen)null, this.geometryBuilder.Geometry());
				}
			}
		}
		if (shape.GetStroke() != null)
		{
			using (global::System.Drawing.Pen pen = PenFactory.CreatePen(shape.GetStroke()))
			{
				this.graphics.DrawPath(pen, this.geometryBuilder.Path());
				if (this.wpfContext != null)
				{
					this.wpfContext.DrawGeometry((global::System.Windows.Media.Brush)null, this.Settings.ToWpfPen(pen), this.geometryBuilder.Geometry());
				}
			}
		}
		this.EndRender(shape);
	}

	public override void VisitGroup(FigureNode figure)
	{
		((ElementVisitor)this.geometryBuilder).VisitGroup(figure);
	}

	public override void VisitGeometry(FigureNode figure)
	{
		// Closing a figure only affects the path under construction; nothing is drawn until
		// VisitFilledPath.
		this.geometryBuilder.CloseFigure(figure);
	}

	public override void VisitShapeItem(PathCommand command)
	{
		((ElementVisitor)this.geometryBuilder).VisitShapeItem(command);
	}

	public override void VisitBlock(BezierCommand command)
	{
		((ElementVisitor)this.geometryBuilder).VisitBlock(command);
	}

	/// <summary>
	/// Prints a picture, or its replacement when the picture cannot be drawn.
	/// </summary>
	/// <param name="picture">Picture to print.</param>
	public override void VisitPicture(PictureNode picture)
	{
		try
		{
			// Any exception from drawing the picture, such as undecodable bytes, makes the
			// replacement built from it be drawn instead; an exception while drawing the
			// replacement propagates.
			this.DrawPicture(picture);
		}
		catch
		{
			this.DrawPicture(PictureNode.CreateReplacement(picture));
		}
	}

	private global::System.Drawing.Image ResizeImage(global::System.Drawing.Image image, float maxWidth, float maxHeight)
	{
		// The source image is returned as is only when both its width and height are within the
		// limits; otherwise a new bitmap is produced.
		if (image.Width <= maxWidth)
		{
			if (image.Height <= maxHeight)
			{
				return image;
			}
		}
		int width = image.Width;
		int height = image.Height;
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		// The target size is the limits truncated to int and raised to at least 1, and the whole
		// source is stretched to fill it, so 1000x800 with limits 550x440 becomes exactly 550x440.
		int num5 = (int)maxWidth;
		int num6 = (int)maxHeight;
		if (num5 <= 0)
		{
			num5 = 1;
		}
		if (num6 <= 0)
		{
			num6 = 1;
		}
		global::System.Drawing.Bitmap bitmap = new global::System.Drawing.Bitmap(num5, num6);
		// The new bitmap takes the source's resolution, so DPI-dependent sizing downstream still
		// reads the source's resolution.
		bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
		global::System.Drawing.Graphics graphics = global::System.Drawing.Graphics.FromImage(bitmap);
		try
		{
			graphics.InterpolationMode = global::System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			graphics.DrawImage(image, new global::System.Drawing.Rectangle(num3, num4, num5, num6), new global::System.Drawing.Rectangle(num, num2, width, height), global::System.Drawing.GraphicsUnit.Pixel);
			// The graphics is disposed and nulled on success so the finally block disposes it only
			// when DrawImage threw.
			graphics.Dispose();
			graphics = null;
		}
		finally
		{
			if (graphics != null)
			{
				graphics.Dispose();
			}
		}
		return bitmap;
	}

	private void DrawPicture(PictureNode picture)
	{
		// The picture bytes are decoded through a MemoryStream; a decode failure throws out to
		// VisitPicture, which then draws the replacement.
		global::System.Drawing.Image image = global::System.Drawing.Image.FromStream(new global::System.IO.MemoryStream(picture.GetImageData()));
		// A metafile is re-encoded as PNG and decoded again, so the steps below always draw a
		// raster image.
		if (image is global::System.Drawing.Imaging.Metafile)
		{
			global::System.IO.MemoryStream memoryStream = new global::System.IO.MemoryStream();
			try
			{
				image.Save(memoryStream, global::System.Drawing.Imaging.ImageFormat.Png);
				memoryStream.Position = 0L;
				image = global::System.Drawing.Image.FromStream(memoryStream);
				// A re-encoded image whose horizontal resolution exceeds 300 is shrunk to 0.55 of
				// each side, truncated; 1000x800 becomes 550x440.
				if (image.HorizontalResolution > 300f)
				{
					image = this.ResizeImage(image, (float)((int)((double)image.Width * 0.55)), (float)((int)((double)image.Height * 0.55)));
				}
			}
			finally
			{
				if (memoryStream != null)
				{
					memoryStream.Dispose();
				}
			}
		}
		CropCalculator crop = picture.GetCrop();
		global::System.Drawing.Imaging.ImageAttributes imageAttributes = null;
		if (picture.GetColorKey() != null)
		{
			imageAttributes = new global::System.Drawing.Imaging.ImageAttributes();
			imageAttributes.SetColorKey(picture.GetColorKey().GetLow().ToColor(), picture.GetColorKey().GetHigh().ToColor());
		}
		global::System.Drawing.GraphicsUnit pageUnit = global::System.Drawing.GraphicsUnit.Pixel;
		// pageUnit is passed by ref and receives the unit that GetBounds reports; that same unit
		// is passed to both DrawImage calls for the source rectangle.
		global::System.Drawing.RectangleF srcLayoutRect = image.GetBounds(ref pageUnit);
		global::System.Drawing.RectangleF destLayoutRect = picture.GetBounds();
		// The three points are the destination's upper-left, upper-right and lower-left corners,
		// the parallelogram form DrawImage expects.
		global::System.Drawing.PointF[] layoutRect = new global::System.Drawing.PointF[]
		{
			destLayoutRect.Location,
			new global::System.Drawing.PointF(destLayoutRect.X + destLayoutRect.Width, destLayoutRect.Y),
			new global::System.Drawing.PointF(destLayoutRect.X, destLayoutRect.Y + destLayoutRect.Height)
		};
		// Cropping applies only to the source rectangle, so a cropped picture still fills the
		// whole destination bounds.
		if (!CropCalculator.IsEmpty(crop))
		{
			srcLayoutRect = crop.Apply(srcLayoutRect);
		}
		this.graphics.DrawImage(image, layoutRect, srcLayoutRect, pageUnit, imageAttributes);
		if (this.wpfContext != null)
		{
			// WPF receives a bitmap rendered with the same source, destination, unit and color key
			// as the GDI+ draw; the using block disposes that bitmap after it is handed over.
			using (global::System.Drawing.Image image3 = this.RenderToBitmap(image, destLayoutRect, srcLayoutRect, pageUnit, imageAttributes))
			{
				this.wpfContext.DrawImage(this.Settings.ToImageSource(image3), this.Settings.ToRect(destLayoutRect));
			}
		}
		// The decoded, or re-encoded, image is disposed once both outputs are drawn.
		if (image != null)
		{
			image.Dispose();
		}
	}

	private global::System.Drawing.Image RenderToBitmap(global::System.Drawing.Image image, global::System.Drawing.RectangleF destRect, global::System.Drawing.RectangleF srcRect, global::System.Drawing.GraphicsUnit unit, global::System.Drawing.Imaging.ImageAttributes attributes)
	{
		global::System.Drawing.Bitmap bitmap = null;
		try
		{
			// The bitmap is sized to the destination truncated to int, falling back to the image's
			// own size when a destination side is not positive or when constructing the bitmap
			// throws.
			if (destRect.Width <= 0f || destRect.Height <= 0f)
			{
				bitmap = new global::System.Drawing.Bitmap((int)image.Width, (int)image.Height);
			}
			else
			{
				bitmap = new global::System.Drawing.Bitmap((int)destRect.Width, (int)destRect.Height);
			}
		}
		catch
		{
			bitmap = new global::System.Drawing.Bitmap((int)image.Width, (int)image.Height);
		}
		global::System.Drawing.Graphics graphics = global::System.Drawing.Graphics.FromImage(bitmap);
		try
		{
			global::System.Drawing.PointF[] layoutRect = new global::System.Drawing.PointF[]
			{
				destRect.Location,
				new global::System.Drawing.PointF(destRect.X + destRect.Width, destRect.Y),
				new global::System.Drawing.PointF(destRect.X, destRect.Y + destRect.Height)
			};
			graphics.InterpolationMode = global::System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			// The same parallelogram, source rectangle, unit and attributes as the on-screen draw
			// are used, with bicubic interpolation.
			graphics.DrawImage(image, layoutRect, srcRect, unit, attributes);
			graphics.Dispose();
			graphics = null;
		}
		finally
		{
			if (graphics != null)
			{
				graphics.Dispose();
			}
		}
		// The caller owns the returned bitmap and must dispose it.
		return bitmap;
	}

	private void BeginRender(RenderItem item)
	{
		// A Graphics.Save state is pushed for every item, so each BeginRender must be followed by
		// exactly one EndRender for the same item.
		this.stateStack.Push(this.graphics.Save());
		if (ItemChecks.HasTransform(item))
		{
			// A clone of the current transform is pushed only when the item has its own transform;
			// EndRender pops it under the same check.
			this.transformStack.Push(this.graphics.Transform.Clone());
			using (global::System.Drawing.Drawing2D.Matrix matrix = TransformConverter.ToMatrix(item.GetTransform()))
			{
				if (!this.offset.IsEmpty && this.graphics.Transform.IsIdentity)
				{
					this.graphics.TranslateTransform(this.offset.X, this.offset.Y, global::System.Drawing.Drawing2D.MatrixOrder.Prepend);
				}
				// The item's matrix is prepended so it acts on the item's own coordinates before
				// the transform already in force.
				this.graphics.MultiplyTransform(matrix, global::System.Drawing.Drawing2D.MatrixOrder.Prepend);
				if (this.wpfContext != null)
				{
					// At most one earlier WPF transform is popped before pushing the new one, so
					// the WPF side holds a single group built from the combined current graphics
					// transform rather than a nested chain.
					if (this.wpfContext.TransformCount() > 0)
					{
						this.wpfContext.PopTransform();
					}
					global::System.Windows.Media.TransformGroup transformGroup = new global::System.Windows.Media.TransformGroup();
					global::System.Windows.Media.MatrixTransform matrixTransform = new global::System.Windows.Media.MatrixTransform();
					matrixTransform.Matrix = default(global::System.Windows.Media.Matrix);
					transformGroup.Children.Add(matrixTransform);
					global::System.Windows.Media.MatrixTransform matrixTransform2 = new global::System.Windows.Media.MatrixTransform();
					// The second child copies every element of the current graphics transform,
					// including the item matrix and any offset just applied.
					matrixTransform2.Matrix = new global::System.Windows.Media.Matrix((double)this.graphics.Transform.Elements[0], (double)this.graphics.Transform.Elements[1], (double)this.graphics.Transform.Elements[2], (double)this.graphics.Transform.Elements[3], (double)this.graphics.Transform.OffsetX, (double)this.graphics.Transform.OffsetY);
					transformGroup.Children.Add(matrixTransform2);
					this.wpfContext.PushTransform(transformGroup);
				}
			}
		}
		if (ItemChecks.HasClip(item))
		{
			// The current clip is saved, the item's clip geometry is built by geometryBuilder, and
			// the new clip is intersected with the old so nested clips only narrow.
			this.clipStack.Push(this.graphics.Clip.Clone());
			((IVisitable)item.GetClip()).Accept(this.geometryBuilder);
			this.graphics.SetClip(this.geometryBuilder.Path(), global::System.Drawing.Drawing2D.CombineMode.Intersect);
		}
	}

	private void EndRender(RenderItem item)
	{
		// Steps undo BeginRender in reverse order: clip, then transform, then the saved state.
		// HasClip and HasTransform must answer as they did in BeginRender, or the stacks fall out
		// of step.
		if (ItemChecks.HasClip(item))
		{
			this.graphics.Clip = (global::System.Drawing.Region)this.clipStack.Pop();
		}
		if (ItemChecks.HasTransform(item))
		{
			this.graphics.Transform = (global::System.Drawing.Drawing2D.Matrix)this.transformStack.Pop();
		}
		this.graphics.Restore((global::System.Drawing.Drawing2D.GraphicsState)this.stateStack.Pop());
	}

	static DocumentRenderer()
	{
		// The format is built once for all instances; MeasureTrailingSpaces is added so trailing
		// spaces count when text is measured and laid out.
		stringFormat = new global::System.Drawing.StringFormat(global::System.Drawing.StringFormat.GenericTypographic);
		stringFormat.FormatFlags |= global::System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
	}

	internal PathContext Settings
	{
		get
		{
			// The instance is created on first read if it is null; the constructor also assigns
			// one, so this covers only a later null.
			if (settingsInstance == null)
			{
				settingsInstance = new PathContext();
			}
			return settingsInstance;
		}
	}

	public DocumentRenderer()
	{
		// Each renderer owns its geometry builder and the three stacks that BeginRender and
		// EndRender push and pop.
		this.geometryBuilder = new GeometryBuilder();
		this.transformStack = new global::System.Collections.Stack();
		this.clipStack = new global::System.Collections.Stack();
		this.stateStack = new global::System.Collections.Stack();
		this.savedStates = new global::System.Collections.Stack();
		this.depth = -1;
		this.settingsInstance = new PathContext();
	}
}
