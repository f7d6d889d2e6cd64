/*
 * Renders a tree of document items onto a GDI+ Graphics by acting as a DocumentVisitor. The public
 * entry points switch the page to points at scale 1, store the target Graphics and a fresh
 * FontCache, and hand this visitor to the root item. Geometry visits feed a shared PathFactory,
 * and VisitShapeFill fills and strokes the path it holds; text runs are drawn with DrawString and
 * optionally outlined through a GraphicsPath. BeginNode and EndNode bracket a node by pushing and
 * popping graphics state, transform and clip on three stacks, so every Begin must meet its End in
 * reverse order. Pictures are decoded from bytes, metafiles are rasterized, and bitmaps can be
 * downsampled before drawing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using WelriTec;

internal class ShapeGeometry : DocumentVisitor
{
	/// <summary>
	/// Target surface of the current render; set by RenderUnscaled or RenderAtOffset before any
	/// Visit method runs, and read by all drawing code.
	/// </summary>
	private Graphics graphics;
	/// <summary>
	/// When true, DrawPicture resamples each bitmap to the node's scaled size through
	/// ResampleTo300Dpi before drawing it.
	/// </summary>
	internal bool skipImageScaling;
	/// <summary>
	/// Extra translation that BeginNode applies only while the current transform is the identity;
	/// it stays set after a RenderAtOffset call returns.
	/// </summary>
	private PointF offset;
	/// <summary>
	/// Holds the most recent path built from geometry visits; BeginNode also reuses it to build
	/// clip paths, which replaces whatever path it held.
	/// </summary>
	private readonly PathFactory pathFactory = new PathFactory();
	private readonly Stack transformStack = new Stack();
	private readonly Stack clipStack = new Stack();
	private readonly Stack stateStack = new Stack();
	/// <summary>
	/// Shared by all instances and by both the DrawString and AddString calls, so filled and
	/// outlined text use the same layout rules, including trailing spaces.
	/// </summary>
	private static readonly StringFormat stringFormat;
	private FontCache fontCache;

	static ShapeGeometry()
	{
		ShapeGeometry.stringFormat = new StringFormat(StringFormat.GenericTypographic);
		ShapeGeometry.stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
	}

	public ShapeGeometry()
	{
	}

	public void RenderUnscaled(IPathItem graphicsClient, Graphics graphics)
	{
		if (graphicsClient == null)
		{
			throw new ArgumentNullException("graphicsClient");
		}
		if (graphics == null)
		{
			throw new ArgumentNullException("graphics");
		}
		// Page unit and scale are saved and forced to points at scale 1 so the client's
		// coordinates are read as points; both are put back after the walk.
		GraphicsUnit pageUnit = graphics.PageUnit;
		graphics.PageUnit = GraphicsUnit.Point;
		float pageScale = graphics.PageScale;
		graphics.PageScale = 1f;
		this.graphics = graphics;
		// The font cache lives only for this walk and is disposed when the client returns.
		using (this.fontCache = new FontCache())
		{
			graphicsClient.__n454f63ac30c8322997ef025e(this);
		}
		graphics.PageScale = pageScale;
		graphics.PageUnit = pageUnit;
	}

	public void RenderAtOffset(IPathItem graphicsClient, Graphics graphics, PointF offset)
	{
		if (graphicsClient == null)
		{
			throw new ArgumentNullException("graphicsClient");
		}
		if (graphics == null)
		{
			throw new ArgumentNullException("graphics");
		}
		// Same sequence as RenderUnscaled, except that the offset is stored first so BeginNode can
		// apply it.
		GraphicsUnit pageUnit = graphics.PageUnit;
		graphics.PageUnit = GraphicsUnit.Point;
		float pageScale = graphics.PageScale;
		graphics.PageScale = 1f;
		this.graphics = graphics;
		this.offset = offset;
		using (this.fontCache = new FontCache())
		{
			graphicsClient.__n454f63ac30c8322997ef025e(this);
		}
		graphics.PageScale = pageScale;
		graphics.PageUnit = pageUnit;
	}

	/// <summary>
	/// Renders with the current transform scaled by zoomFactor at position (x, y), then returns
	/// size converted out of device units and multiplied by the zoom. The caller's transform is
	/// restored after rendering.
	/// </summary>
	public SizeF MeasureScaledSize(IPathItem graphicsClient, SizeF size, Graphics graphics, float x, float y, float zoomFactor)
	{
		if (graphicsClient == null)
		{
			throw new ArgumentNullException("graphicsClient");
		}
		if (graphics == null)
		{
			throw new ArgumentNullException("graphics");
		}
		// A zero or negative zoom is rejected before anything is drawn.
		if (zoomFactor <= 0f)
		{
			throw new ArgumentOutOfRangeException("zoomFactor");
		}
		Matrix matrix = ShapeGeometry.CreateTranslatedMatrix(graphics, x, y);
		matrix.Scale(zoomFactor, zoomFactor, MatrixOrder.Prepend);
		Matrix transform = graphics.Transform;
		graphics.Transform = matrix;
		this.RenderUnscaled(graphicsClient, graphics);
		graphics.Transform = transform;
		PointF pointF = ShapeGeometry.FromDevicePoint(size.ToPointF(), graphics);
		return new SizeF(pointF.X * zoomFactor, pointF.Y * zoomFactor);
	}

	/// <summary>
	/// Picks one uniform scale that fits size inside the destination, renders with it and returns
	/// it. For example, a destination converting to 400×300 with size 800×400 gives scaleX 0.5 and
	/// scaleY 0.75, so 0.5 is used and the aspect ratio is kept.
	/// </summary>
	public float CalculateFitScale(IPathItem graphicsClient, SizeF size, Graphics graphics, float x, float y, float destinationWidth, float destinationHeight)
	{
		if (graphicsClient == null)
		{
			throw new ArgumentNullException("graphicsClient");
		}
		if (graphics == null)
		{
			throw new ArgumentNullException("graphics");
		}
		if (destinationWidth <= 0f)
		{
			throw new ArgumentOutOfRangeException("destinationWidth");
		}
		if (destinationHeight <= 0f)
		{
			throw new ArgumentOutOfRangeException("destinationHeight");
		}
		Matrix matrix = ShapeGeometry.CreateTranslatedMatrix(graphics, x, y);
		PointF pointF = ShapeGeometry.ToDevicePoint(new PointF(destinationWidth, destinationHeight), graphics);
		// A zero Width or Height in size gives an infinite ratio here, and Math.Min then takes the
		// other axis.
		float scaleX = pointF.X / size.Width;
		float scaleY = pointF.Y / size.Height;
		float scale = Math.Min(scaleX, scaleY);
		matrix.Scale(scale, scale, MatrixOrder.Prepend);
		Matrix transform = graphics.Transform;
		graphics.Transform = matrix;
		this.RenderUnscaled(graphicsClient, graphics);
		graphics.Transform = transform;
		return scale;
	}

	/// <summary>
	/// Copies the current transform's rotation and scale elements, converts its offset to device
	/// units, and prepends a translation to (x, y), also converted, so the new origin sits at that
	/// point inside the existing transform.
	/// </summary>
	private static Matrix CreateTranslatedMatrix(Graphics graphics, float x, float y)
	{
		Matrix transform = graphics.Transform;
		PointF pointF = ShapeGeometry.ToDevicePoint(new PointF(transform.OffsetX, transform.OffsetY), graphics);
		float[] elements = transform.Elements;
		Matrix matrix = new Matrix(elements[0], elements[1], elements[2], elements[3], pointF.X, pointF.Y);
		PointF pointF2 = ShapeGeometry.ToDevicePoint(new PointF(x, y), graphics);
		matrix.Translate(pointF2.X, pointF2.Y, MatrixOrder.Prepend);
		return matrix;
	}

	/// <summary>
	/// Converts a point from the Graphics' page unit and multiplies it by PageScale; World and
	/// Point need no conversion, and any unit not listed throws InvalidOperationException.
	/// </summary>
	private static PointF ToDevicePoint(PointF point, Graphics graphics)
	{
		switch (graphics.PageUnit)
		{
		case GraphicsUnit.World:
		case GraphicsUnit.Point:
			break;
		case GraphicsUnit.Display:
			// Display units use the real DPI only when either axis is below 300 DPI; at 300 DPI
			// and above a fixed 100 is passed instead.
			if (graphics.DpiX < 300f || graphics.DpiY < 300f)
			{
				point.X = (float)MathUtil2.__n4b227777d4dd1fc61c6f884f((double)point.X, (double)graphics.DpiX);
				point.Y = (float)MathUtil2.__n4b227777d4dd1fc61c6f884f((double)point.Y, (double)graphics.DpiY);
			}
			else
			{
				point.X = (float)MathUtil2.__n4b227777d4dd1fc61c6f884f((double)point.X, 100.0);
				point.Y = (float)MathUtil2.__n4b227777d4dd1fc61c6f884f((double)point.Y, 100.0);
			}
			break;
		case GraphicsUnit.Pixel:
			point.X = (float)MathUtil2.__n4b227777d4dd1fc61c6f884f((double)point.X, (double)graphics.DpiX);
			point.Y = (float)MathUtil2.__n4b227777d4dd1fc61c6f884f((double)point.Y, (double)graphics.DpiY);
			break;
		case GraphicsUnit.Inch:
			point.X = (float)MathUtil2.__n535fa30d7e25dd8a49f15367((double)point.X);
			point.Y = (float)MathUtil2.__n535fa30d7e25dd8a49f15367((double)point.Y);
			break;
		case GraphicsUnit.Document:
			point.X = (float)MathUtil2.__n4b227777d4dd1fc61c6f884f((double)point.X, 300.0);
			point.Y = (float)MathUtil2.__n4b227777d4dd1fc61c6f884f((double)point.Y, 300.0);
			break;
		case GraphicsUnit.Millimeter:
			point.X = (float)MathUtil2.__n6f4b6612125fb3a0daecd279((double)point.X);
			point.Y = (float)MathUtil2.__n6f4b6612125fb3a0daecd279((double)point.Y);
			break;
		default:
			throw new InvalidOperationException();
		}
		return new PointF(point.X * graphics.PageScale, point.Y * graphics.PageScale);
	}

	/// <summary>
	/// Divides by what a 1×1 point converts to, which undoes ToDevicePoint for each axis.
	/// </summary>
	private static PointF FromDevicePoint(PointF point, Graphics graphics)
	{
		PointF pointF = ShapeGeometry.ToDevicePoint(new PointF(1f, 1f), graphics);
		return new PointF(point.X / pointF.X, point.Y / pointF.Y);
	}

	public override void VisitTextRun(TextRun textRun)
	{
		// Runs whose font size is below 0.1 return before BeginNode, so no EndNode is owed for
		// them.
		if (textRun.__n454f63ac30c8322997ef025e().__n7a61b53701befdae0eeeffae() < 0.1f)
		{
			return;
		}
		this.BeginNode(textRun);
		PointF point = new PointF(textRun.__n6c658ee83fb7e812482494f3(), textRun.__n3038bfb575bee6a0e61945ef());
		// The text is filled only when its fill color differs from
		// ArgbColor.__nbe47addbcb8f60566a3d7fd5; the outline below uses the same test with the
		// outline color.
		if (!ArgbColor.__ne7f6c011776e8db7cd330b54(textRun.__n1be00341082e25c4e251ca67(), ArgbColor.__nbe47addbcb8f60566a3d7fd5))
		{
			ColorBrushSource brushSource = new ColorBrushSource(textRun.__n1be00341082e25c4e251ca67());
			using (Brush brush = BrushFactory.__n5feceb66ffc86f38d952786c((FillBrush)brushSource))
			{
				using (Font font = FontFactory2.__n5feceb66ffc86f38d952786c(textRun.__n454f63ac30c8322997ef025e(), this.fontCache))
				{
					this.graphics.DrawString(textRun.__n482d9673cfee5de391f97fde(), font, brush, point, ShapeGeometry.stringFormat);
				}
			}
		}
		if (!ArgbColor.__ne7f6c011776e8db7cd330b54(textRun.__n28dae7c8bde2f3ca608f86d0(), ArgbColor.__nbe47addbcb8f60566a3d7fd5))
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			using (Font font2 = FontFactory2.__n5feceb66ffc86f38d952786c(textRun.__n454f63ac30c8322997ef025e(), this.fontCache))
			{
				// The outline path takes the run's font size directly as its em size and uses the
				// same origin and StringFormat as the filled text, so the outline lies over the
				// glyphs.
				graphicsPath.AddString(textRun.__n482d9673cfee5de391f97fde(), font2.FontFamily, (int)font2.Style, textRun.__n454f63ac30c8322997ef025e().__n7a61b53701befdae0eeeffae(), point, ShapeGeometry.stringFormat);
			}
			using (Pen pen = PenFactory.__n5feceb66ffc86f38d952786c(new CurveTension(textRun.__n28dae7c8bde2f3ca608f86d0())))
			{
				this.graphics.DrawPath(pen, graphicsPath);
			}
		}
		this.EndNode(textRun);
	}

	/// <summary>
	/// Opens the group's state bracket; VisitContainer closes it, so the two must come in pairs for
	/// the stacks to stay balanced.
	/// </summary>
	public override void VisitGroup(GroupNode group)
	{
		this.BeginNode(group);
	}

	public override void VisitContainer(GroupNode group)
	{
		this.EndNode(group);
	}

	/// <summary>
	/// Begins a bracket that VisitShapeFill ends, after handing the context to the path factory.
	/// </summary>
	public override void VisitImageBox(FitContext context)
	{
		this.BeginNode(context);
		this.pathFactory.__n9400f1b21cb527d7fa3d3eab(context);
	}

	public override void VisitShapeFill(FitContext context)
	{
		// The path factory gets the context first; the fill and the stroke below both use the path
		// it then returns, and either is skipped when its brush or pen source is null.
		this.pathFactory.VisitShapeFill(context);
		if (context.__n3346f2bbf6c34bd2dbe28bd1() != null)
		{
			using (Brush brush = BrushFactory.__n5feceb66ffc86f38d952786c(context.__n3346f2bbf6c34bd2dbe28bd1()))
			{
				this.graphics.FillPath(brush, this.pathFactory.__n9400f1b21cb527d7fa3d3eab());
			}
		}
		if (context.__nf6e0a1e2ac41945a9aa7ff8a() != null)
		{
			using (Pen pen = PenFactory.__n5feceb66ffc86f38d952786c(context.__nf6e0a1e2ac41945a9aa7ff8a()))
			{
				this.graphics.DrawPath(pen, this.pathFactory.__n9400f1b21cb527d7fa3d3eab());
			}
		}
		this.EndNode(context);
	}

	public override void VisitTable(CurvePath path)
	{
		this.pathFactory.__n9400f1b21cb527d7fa3d3eab(path);
	}

	public override void VisitTableRow(CurvePath path)
	{
		this.pathFactory.__nf5ca38f748a1d6eaf726b8a4(path);
	}

	public override void VisitLine(PointPath path)
	{
		this.pathFactory.__n9400f1b21cb527d7fa3d3eab(path);
	}

	public override void VisitRule(CurveGeometry geometry)
	{
		this.pathFactory.__n9400f1b21cb527d7fa3d3eab(geometry);
	}

	/// <summary>
	/// If drawing the picture throws anything, the item returned by
	/// PictureNode.__n454f63ac30c8322997ef025e for this picture is drawn instead; an exception from
	/// that second attempt is not caught.
	/// </summary>
	public override void VisitPicture(PictureNode picture)
	{
		try
		{
			this.DrawPicture(picture);
		}
		catch
		{
			this.DrawPicture(PictureNode.__n454f63ac30c8322997ef025e(picture));
		}
	}

	/// <summary>
	/// Redraws an image larger than the limits into a bitmap of exactly maxWidth×maxHeight,
	/// truncated and at least 1×1, with high-quality bicubic sampling; images within the limits are
	/// returned unchanged. The aspect ratio is not kept.
	/// </summary>
	private Image ShrinkImage(Image image, float maxWidth, float maxHeight)
	{
		if (image.Width > maxWidth || image.Height > maxHeight)
		{
			int width = image.Width;
			int height = image.Height;
			int sourceX = 0;
			int sourceY = 0;
			int targetX = 0;
			int targetY = 0;
			int targetWidth = (int)maxWidth;
			int targetHeight = (int)maxHeight;
			if (targetWidth <= 0)
			{
				targetWidth = 1;
			}
			if (targetHeight <= 0)
			{
				targetHeight = 1;
			}
			Bitmap bitmap = new Bitmap(targetWidth, targetHeight);
			bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				graphics.DrawImage(image, new Rectangle(targetX, targetY, targetWidth, targetHeight), new Rectangle(sourceX, sourceY, width, height), GraphicsUnit.Pixel);
				graphics.Dispose();
			}
			return bitmap;
		}
		return image;
	}

	private void DrawPicture(PictureNode picture)
	{
		// Metafiles are turned into bitmaps before the transform, color key and optional
		// resampling below are applied.
		Image image = Image.FromStream(new MemoryStream(picture.__n3346f2bbf6c34bd2dbe28bd1()));
		if (image is Metafile)
		{
			image = this.RasterizeImage(image);
		}
		PageTransformer transformer = picture.__n9bdb2af6799204a299c60399();
		ImageAttributes imageAttributes = null;
		// When set, a color-key range makes pixels between its two colors transparent.
		if (picture.__n28dae7c8bde2f3ca608f86d0() != null)
		{
			imageAttributes = new ImageAttributes();
			imageAttributes.SetColorKey(picture.__n28dae7c8bde2f3ca608f86d0().__nd4735e3a265e16eee03f5971().__n4fc82b26aecb47d2868c4efb(), picture.__n28dae7c8bde2f3ca608f86d0().__n4b227777d4dd1fc61c6f884f().__n4fc82b26aecb47d2868c4efb());
		}
		GraphicsUnit graphicsUnit = GraphicsUnit.Pixel;
		RectangleF sourceRect = image.GetBounds(ref graphicsUnit);
		RectangleF destRect = picture.__nf6e0a1e2ac41945a9aa7ff8a();
		// DrawImage takes a parallelogram as three points: upper-left, upper-right and lower-left
		// of the destination rectangle.
		PointF[] destPoints = new PointF[]
		{
			destRect.Location,
			new PointF(destRect.X + destRect.Width, destRect.Y),
			new PointF(destRect.X, destRect.Y + destRect.Height)
		};
		if (!PageTransformer.__n4e07408562bedb8b60ce05c1(transformer))
		{
			sourceRect = transformer.__n4b227777d4dd1fc61c6f884f(sourceRect);
		}
		if (this.skipImageScaling)
		{
			// The picture's parent is cast to GroupNode, and two values of its matrix scale the
			// destination width and height to the size the image is resampled to.
			TransformMatrix matrix = (((IPathItem)picture).__n2747b7c718564ba5f066f052() as GroupNode).__n1253e9373e781b7500266caa();
			float width = destRect.Width * matrix.__n35135aaa6cc23891b40cb3f3();
			float height = destRect.Height * matrix.__nf5ca38f748a1d6eaf726b8a4();
			image = this.ResampleTo300Dpi(image, width, height);
			// After resampling, the whole new image becomes the source rectangle, replacing any
			// transformed source.
			sourceRect = new RectangleF(0f, 0f, (float)image.Width, (float)image.Height);
		}
		this.graphics.DrawImage(image, destPoints, sourceRect, graphicsUnit, imageAttributes);
		if (image != null)
		{
			image.Dispose();
		}
	}

	/// <summary>
	/// Renders into a bitmap sized from destRect; a non-positive destination size, or a failing
	/// Bitmap constructor, falls back to the source image's size.
	/// </summary>
	private Image RenderImage(Image image, RectangleF destRect, RectangleF sourceRect, GraphicsUnit unit, ImageAttributes attributes)
	{
		Bitmap bitmap;
		try
		{
			if (destRect.Width <= 0f || destRect.Height <= 0f)
			{
				bitmap = new Bitmap(image.Width, image.Height);
			}
			else
			{
				bitmap = new Bitmap((int)destRect.Width, (int)destRect.Height);
			}
		}
		catch
		{
			bitmap = new Bitmap(image.Width, image.Height);
		}
		Graphics graphics = Graphics.FromImage(bitmap);
		try
		{
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphics.DrawImage(image, new PointF[]
			{
				destRect.Location,
				new PointF(destRect.X + destRect.Width, destRect.Y),
				new PointF(destRect.X, destRect.Y + destRect.Height)
			}, sourceRect, unit, attributes);
			graphics.Dispose();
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

	private Bitmap RasterizeImage(Image image)
	{
		if (image == null)
		{
			return null;
		}
		return this.RasterizeImage(image, new SizeF(image.HorizontalResolution, image.VerticalResolution));
	}

	/// <summary>
	/// Starts at 300 DPI and halves it until the scaled pixel count passes IsTooLarge. For example,
	/// 4000×3000 at 96 DPI gives 12500×9375 at 300, then 6250×4687 at 150, then 3125×2343 at 75,
	/// which is accepted.
	/// </summary>
	private Bitmap RasterizeImage(Image image, SizeF resolution)
	{
		int dpi = 300;
		int width;
		int height;
		while (true)
		{
			float scaleY = (float)dpi / resolution.Height;
			float scaleX = (float)dpi / resolution.Width;
			width = (int)((float)image.Size.Width * scaleX);
			height = (int)((float)image.Size.Height * scaleY);
			if (!this.IsTooLarge(width, height))
			{
				break;
			}
			dpi /= 2;
		}
		Bitmap bitmap = new Bitmap(width, height);
		bitmap.SetResolution((float)dpi, (float)dpi);
		Graphics graphics = this.GetGraphics(bitmap);
		try
		{
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphics.DrawImage(image, 0, 0);
			// The source image is disposed here, so callers must use only the returned bitmap.
			image.Dispose();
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

	private Graphics GetGraphics(Image image)
	{
		return Graphics.FromImage(image);
	}

	private bool IsTooLarge(int width, int height)
	{
		// The limit is on the total pixel count, computed in double so large sides cannot overflow
		// int.
		return (double)width * (double)height > 1.048576E+07;
	}

	/// <summary>
	/// First brings bitmaps above 300 DPI down to 300 DPI, then caps the pixel size at 6.25 pixels
	/// per unit of width and height. For example, 2000×1000 at 600 DPI becomes 1000×500; with width
	/// 100 and height 40 the caps are 625 and 250, so it ends as 625×250.
	/// </summary>
	internal Image ResampleTo300Dpi(Image image, float width, float height)
	{
		Image result = image;
		if (image is Bitmap && (image.HorizontalResolution > 300f || image.VerticalResolution > 300f))
		{
			int resampledWidth = (int)Math.Round((double)((float)image.Width * (300f / image.HorizontalResolution)));
			int resampledHeight = (int)Math.Round((double)((float)image.Height * (300f / image.VerticalResolution)));
			Bitmap resampled = new Bitmap(resampledWidth, resampledHeight);
			resampled.SetResolution(300f, 300f);
			Graphics graphics = Graphics.FromImage(resampled);
			try
			{
				graphics.DrawImage(image, new RectangleF(0f, 0f, (float)resampledWidth, (float)resampledHeight));
			}
			finally
			{
				if (graphics != null)
				{
					graphics.Dispose();
				}
			}
			// Each time a smaller bitmap replaces the input, the replaced image is disposed, so
			// the caller must not reuse the image it passed in.
			image.Dispose();
			result = resampled;
		}
		if ((double)width * 6.25 < (double)result.Width || (double)height * 6.25 < (double)result.Height)
		{
			int targetWidth = (int)Math.Round((double)width * 6.25);
			int targetHeight = (int)Math.Round((double)height * 6.25);
			Bitmap bitmap = new Bitmap(targetWidth, targetHeight);
			bitmap.SetResolution(result.HorizontalResolution, result.VerticalResolution);
			Graphics graphics2 = Graphics.FromImage(bitmap);
			try
			{
				graphics2.DrawImage(result, new RectangleF(0f, 0f, (float)targetWidth, (float)targetHeight));
			}
			finally
			{
				if (graphics2 != null)
				{
					graphics2.Dispose();
				}
			}
			result.Dispose();
			return bitmap;
		}
		return result;
	}

	/// <summary>
	/// Pushes on three stacks that EndNode pops in reverse: the graphics state always, then a
	/// transform copy and a clip copy only when the NodeStateChecker tests pass for the node.
	/// </summary>
	private void BeginNode(DocumentNode node)
	{
		this.stateStack.Push(this.graphics.Save());
		if (NodeStateChecker.__n6b86b273ff34fce19d6b804e(node))
		{
			this.transformStack.Push(this.graphics.Transform.Clone());
			using (Matrix matrix = MatrixFactory.__n6b86b273ff34fce19d6b804e(node.__nd4735e3a265e16eee03f5971()))
			{
				// The offset is applied only while no transform is active, so nested nodes do not
				// get it twice.
				if (!this.offset.IsEmpty && this.graphics.Transform.IsIdentity)
				{
					this.graphics.TranslateTransform(this.offset.X, this.offset.Y, MatrixOrder.Prepend);
				}
				this.graphics.MultiplyTransform(matrix, MatrixOrder.Prepend);
			}
		}
		if (NodeStateChecker.__n5feceb66ffc86f38d952786c(node))
		{
			// The node's clip geometry is built into the shared path factory and intersected with
			// the clip in force, so nested clips can only shrink.
			this.clipStack.Push(this.graphics.Clip.Clone());
			((IPathItem)node.__n4e07408562bedb8b60ce05c1()).__n454f63ac30c8322997ef025e(this.pathFactory);
			this.graphics.SetClip(this.pathFactory.__n9400f1b21cb527d7fa3d3eab(), CombineMode.Intersect);
		}
	}

	private void EndNode(DocumentNode node)
	{
		// Clip and transform are restored before Graphics.Restore, in the reverse of BeginNode's
		// order, using the same two checks so pushes and pops match.
		if (NodeStateChecker.__n5feceb66ffc86f38d952786c(node))
		{
			this.graphics.Clip = (Region)this.clipStack.Pop();
		}
		if (NodeStateChecker.__n6b86b273ff34fce19d6b804e(node))
		{
			this.graphics.Transform = (Matrix)this.transformStack.Pop();
		}
		this.graphics.Restore((GraphicsState)this.stateStack.Pop());
	}
}
