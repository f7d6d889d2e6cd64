/*
 * Renders a Document2 onto a System.Drawing Graphics by acting as the visitor that the document
 * calls back into. The public entry points switch the target to point units at scale 1, create a
 * FontContext, let the document drive the visit, and then put back the caller's unit and scale.
 * Element callbacks bracket their drawing with BeginElement and EndElement, which push the
 * graphics state, transform and clip onto three stacks and pop them in reverse, so each Begin must
 * be matched by an End for the same element. Pictures are decoded from bytes, metafiles are
 * rasterized, and large bitmaps are downsampled before DrawImage. GetScaledSize and GetFitScale
 * build a matrix from the caller's transform and a requested position, scale it, render, and
 * restore the caller's transform.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using WelriTec.Collections;


internal class PageRenderer : ElementBase2
{
	/// <summary>
	/// Target surface assigned by the render entry points and used by every draw call in the Visit
	/// methods.
	/// </summary>
	private Graphics canvas;

	/// <summary>
	/// When true, DrawPicture resamples each image to its transformed destination size before
	/// drawing.
	/// </summary>
	internal bool hasCustomTransform;

	/// <summary>
	/// Set only by RenderDocumentAt. RenderDocument does not reset it, so a location from an
	/// earlier RenderDocumentAt call on this instance stays in effect.
	/// </summary>
	private PointF offset;

	/// <summary>
	/// Shared by every text draw. It is built once in the static constructor.
	/// </summary>
	private static readonly StringFormat stringFormat;

	/// <summary>
	/// Lives for one visit and is disposed when that visit ends. VisitTextRun passes it to
	/// FontFactory for each font it creates.
	/// </summary>
	private FontContext fontContext;

	private readonly ElementPainter painter = new ElementPainter();

	/// <summary>
	/// The three stacks are pushed in BeginElement and popped in EndElement. transformStack and
	/// clipStack only receive entries when the matching StateChecks test passes.
	/// </summary>
	private readonly Stack transformStack = new Stack();

	private readonly Stack clipStack = new Stack();

	private readonly Stack stateStack = new Stack();

	public void RenderDocument(Document2 document, Graphics graphics)
	{
		if (document == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("\u0003\00025C\0017\0010\u001a\0018D\0018\b\0006\nF\u0018\u001e\b\0014\0002\u0012\0017\0010\0005\00074\u0018\u0006\r\0006EV\u0013\u0001\0012\0022Q!Hw\u0003\00025C\0017\0010\u001a\0018D\0018\b\0006\nF\u0018\u001e\b\0014\0002\u0012\0017\0010\0005\00074\u0018\u0006\r\0006EV\u0013\u0001\0012\0022Q!Hw\u0012ﬅ", 5));
		}
		if (graphics == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("\u0003\00024C\0017\0010\u001a\0016E\017\00146\0010I\020\020\016QV\r\u0001\031%\0000\000@\u0000>I\017\00146\0010I\020\020\016Q!Hw\0003\00024C\0017\0010\u001a\0016E\017\00146\0010I\020\020\016QV\r\u0001\031%\0000\000@\u0000>I\017\00146\0010I\020\020\016Q!Hw\u0012Ё", 5));
		}
		// Document coordinates are handled as points at scale 1. The caller's unit and scale are
		// saved here and restored after the visit.
		GraphicsUnit graphicsUnit = graphics.PageUnit;
		graphics.PageUnit = GraphicsUnit.Point;
		float num = graphics.PageScale;
		graphics.PageScale = 1f;
		canvas = graphics;
		FontContext context = (fontContext = new FontContext());
		using (context)
		{
			// The document walks its elements and calls this renderer's Visit methods. These use
			// canvas and fontContext, so both are assigned before this call.
			document.__n5feceb66ffc86f38d952786c(this);
		}
		graphics.PageScale = num;
		graphics.PageUnit = graphicsUnit;
	}

	public void RenderDocumentAt(Document2 document, Graphics graphics, PointF location)
	{
		if (document == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("\u0006\0034.S\020\0102\n<^\0110\0042EJ\000\n5\000\u0006\0\0112E0\u0003\0034.S\020\0102\n<^\0110\0042EJ\000\n5\000\u0006\0\0112E0ɏ", 2));
		}
		if (graphics == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("\u0006\0033.S\020\0102\n<^\0110\0042EK\020\0146EII\033?\r\u0005EQ\0003\0013.S\020\0102\n<^\0110\0042EK\020\0146EII\033?\r\u0005EQˏ", 2));
		}
		GraphicsUnit graphicsUnit = graphics.PageUnit;
		graphics.PageUnit = GraphicsUnit.Point;
		float num = graphics.PageScale;
		graphics.PageScale = 1f;
		canvas = graphics;
		// BeginElement prepends this location as a translation, so the whole document is shifted
		// by it.
		offset = location;
		FontContext context = (fontContext = new FontContext());
		using (context)
		{
			document.__n5feceb66ffc86f38d952786c(this);
		}
		graphics.PageScale = num;
		graphics.PageUnit = graphicsUnit;
	}

	public SizeF GetScaledSize(Document2 document, SizeF pageSize, Graphics graphics, float x, float y, float scale)
	{
		if (document == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("\a,&u\0137\000\000 N\020RQ+&z\0001\021\007RWw\001,&u\0137\000\000 N\020RQ+&z\0001\021\007RWwȏ", 14));
		}
		if (graphics != null)
		{
			// A scale of zero or less throws before anything is drawn. A null graphics is reported
			// only after the null document check.
			if (!(scale <= 0f))
			{
				Matrix matrix = CreateBaseMatrix(graphics, x, y);
				// Prepending the scale means document coordinates are scaled first and then
				// positioned by the base matrix.
				matrix.Scale(scale, scale, MatrixOrder.Prepend);
				Matrix transform = graphics.Transform;
				graphics.Transform = matrix;
				RenderDocument(document, graphics);
				graphics.Transform = transform;
				// RenderDocument has already restored the caller's unit, so pageSize is converted
				// back through that unit before being scaled. With unit Point, PageScale 2,
				// pageSize 600x800 and scale 0.5, this gives (300,400) then 150x200.
				PointF pointF = ConvertFromPageUnits(pageSize.ToPointF(), graphics);
				return new SizeF(pointF.X * scale, pointF.Y * scale);
			}
			throw new ArgumentOutOfRangeException(ColumnCollection.b("\u0005\0000(G]V\0015J0i}\0010\0104%6Qw\001\0000(G]V\0015J0i}\0010\0104%6Qwҏ", 14));
		}
		throw new ArgumentNullException(ColumnCollection.b("\u000b\0002$O\0010\0014\031$z\0020\0140=O\fRQw\001\0002$O\0010\0014\031$z\0020\0140=O\fRQwЏ", 14));
	}

	public float GetFitScale(Document2 document, SizeF pageSize, Graphics graphics, float x, float y, float width, float height)
	{
		if (document == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("\n4,3Z\017\0107]\034@\0010{\0015\000,}\0013B4,3Z\017\0107]\034@\0010{\0015\000,}\0013Bӏ", 15));
		}
		if (graphics == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("\00044<E\020\000\0007$Q\00399+@\030P]m\00034<E\020\000\0007$Q\00399+@\030P]mҏ", 15));
		}
		if (width <= 0f)
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.b("\010!vl\004A\00037]\0068WmՏ", 15));
		}
		if (height <= 0f)
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.b("\t-)vz\021\007\031)_R\021\00090\fJSx\00)-)vz\021\007\031)_R\021\00090\fJSxۏ", 15));
		}
		Matrix matrix = CreateBaseMatrix(graphics, x, y);
		// The target box is brought into the same units as the matrix. Each ratio says how far the
		// page must shrink to fit that side. For example, a page of 600x800 in a 300x300 box gives
		// 0.5 and 0.375, and the smaller value, 0.375, keeps both sides inside.
		PointF pointF = ConvertToPageUnits(new PointF(width, height), graphics);
		float num = pointF.X / pageSize.Width;
		float num2 = pointF.Y / pageSize.Height;
		float num3 = Math.Min(num, num2);
		matrix.Scale(num3, num3, MatrixOrder.Prepend);
		Matrix transform = graphics.Transform;
		graphics.Transform = matrix;
		RenderDocument(document, graphics);
		graphics.Transform = transform;
		return num3;
	}

	private static Matrix CreateBaseMatrix(Graphics graphics, float x, float y)
	{
		// The caller's rotation and scale (elements 0 to 3) are kept as they are, but its
		// translation is converted into page units.
		Matrix transform = graphics.Transform;
		PointF pointF = ConvertToPageUnits(new PointF(transform.OffsetX, transform.OffsetY), graphics);
		float[] elements = transform.Elements;
		Matrix matrix = new Matrix(elements[0], elements[1], elements[2], elements[3], pointF.X, pointF.Y);
		PointF pointF2 = ConvertToPageUnits(new PointF(x, y), graphics);
		// Prepending the converted (x, y) applies it in the caller's rotated or scaled space,
		// before the caller's own offset.
		matrix.Translate(pointF2.X, pointF2.Y, MatrixOrder.Prepend);
		return matrix;
	}

	private static PointF ConvertToPageUnits(PointF point, Graphics graphics)
	{
		// Point and World pass through unchanged. Every supported unit is then multiplied by
		// PageScale, so unit Point with PageScale 2 turns (10,5) into (20,10).
		switch (graphics.PageUnit)
		{
		case GraphicsUnit.Point:
		case GraphicsUnit.World:
			break;
		case GraphicsUnit.Display:
			// At 300 DPI or more on both axes, Display uses a fixed 100 instead of the device DPI.
			if (graphics.DpiX >= 300f && graphics.DpiY >= 300f)
			{
				point.X = (float)MathHelper.__n4b227777d4dd1fc61c6f884f(point.X, 100.0);
				point.Y = (float)MathHelper.__n4b227777d4dd1fc61c6f884f(point.Y, 100.0);
			}
			else
			{
				point.X = (float)MathHelper.__n4b227777d4dd1fc61c6f884f(point.X, graphics.DpiX);
				point.Y = (float)MathHelper.__n4b227777d4dd1fc61c6f884f(point.Y, graphics.DpiY);
			}
			break;
		case GraphicsUnit.Inch:
			point.X = (float)MathHelper.__n535fa30d7e25dd8a49f15367(point.X);
			point.Y = (float)MathHelper.__n535fa30d7e25dd8a49f15367(point.Y);
			break;
		case GraphicsUnit.Document:
			point.X = (float)MathHelper.__n4b227777d4dd1fc61c6f884f(point.X, 300.0);
			point.Y = (float)MathHelper.__n4b227777d4dd1fc61c6f884f(point.Y, 300.0);
			break;
		case GraphicsUnit.Millimeter:
			point.X = (float)MathHelper.__n6f4b6612125fb3a0daecd279(point.X);
			point.Y = (float)MathHelper.__n6f4b6612125fb3a0daecd279(point.Y);
			break;
		case GraphicsUnit.Pixel:
			point.X = (float)MathHelper.__n4b227777d4dd1fc61c6f884f(point.X, graphics.DpiX);
			point.Y = (float)MathHelper.__n4b227777d4dd1fc61c6f884f(point.Y, graphics.DpiY);
			break;
		default:
			// Any PageUnit not listed above throws InvalidOperationException.
			throw new InvalidOperationException(ColumnCollection.b("\rK,$&w\027D\017Kk;T\013+<(7G\0376͟ϏΏ", 5));
		}
		return new PointF(point.X * graphics.PageScale, point.Y * graphics.PageScale);
	}

	private static PointF ConvertFromPageUnits(PointF point, Graphics graphics)
	{
		// Converting (1,1) gives the factor per axis, and dividing by it reverses
		// ConvertToPageUnits. With unit Point and PageScale 2, (20,10) comes back as (10,5).
		PointF pointF = ConvertToPageUnits(new PointF(1f, 1f), graphics);
		return new PointF(point.X / pointF.X, point.Y / pointF.Y);
	}

	public override void VisitTextRun(IPolylineElement element)
	{
		// This value is later passed as the em size to AddString. Runs below 0.1 return before
		// BeginElement, so no state is pushed and none needs popping.
		if (element.__n4523540f1504cd17100c4835().__nb17ef6d19c7a5b1ee83b907c() < 0.1f)
		{
			return;
		}
		BeginElement((Element2)element);
		PointF location = new PointF(element.__n8527a891e224136950ff32ca(), element.__n4a44dc15364204a80fe80e90());
		// The first colour fills the glyphs with DrawString. It is skipped when the ColorPalette
		// comparison is false.
		if (ColorPalette.__n5feceb66ffc86f38d952786c(element.__n785f3ec7eb32f30b90cd0fcf(), ColorPalette.__nbe47addbcb8f60566a3d7fd5))
		{
			BrushSpec brushSpec = new BrushSpec(element.__n785f3ec7eb32f30b90cd0fcf());
			using (Brush brush = BrushFactory.__n5feceb66ffc86f38d952786c(brushSpec))
			{
				using (Font font = FontFactory.__n5feceb66ffc86f38d952786c(element.__n4523540f1504cd17100c4835(), fontContext))
				{
					canvas.DrawString(element.__nf5ca38f748a1d6eaf726b8a4(), font, brush, location, stringFormat);
				}
			}
		}
		// The second colour strokes the glyph outlines. The text is turned into a path at the same
		// location and format, so the outline lines up with the fill drawn above.
		if (ColorPalette.__n5feceb66ffc86f38d952786c(element.__n3fdba35f04dc8c462986c992(), ColorPalette.__nbe47addbcb8f60566a3d7fd5))
		{
			using (GraphicsPath graphicsPath = new GraphicsPath())
			{
				using (Font font = FontFactory.__n5feceb66ffc86f38d952786c(element.__n4523540f1504cd17100c4835(), fontContext))
				{
					graphicsPath.AddString(element.__nf5ca38f748a1d6eaf726b8a4(), font.FontFamily, (int)font.Style, element.__n4523540f1504cd17100c4835().__nb17ef6d19c7a5b1ee83b907c(), location, stringFormat);
				}
				FillOptions fillOptions = new FillOptions(element.__n3fdba35f04dc8c462986c992());
				using (Pen pen = PenFactory.__n5feceb66ffc86f38d952786c(fillOptions))
				{
					canvas.DrawPath(pen, graphicsPath);
				}
			}
		}
		EndElement((Element2)element);
	}

	public override void VisitParagraph(IElementVisitor element)
	{
		// This opens state that VisitParagraphContent closes. The two calls must come in pairs for
		// the stacks to stay balanced.
		BeginElement((Element2)element);
	}

	public override void VisitParagraphContent(IElementVisitor element)
	{
		EndElement((Element2)element);
	}

	public override void VisitBorder(Border2 border)
	{
		// This opens state and starts the painter's path. VisitFill finishes the path and calls
		// EndElement.
		BeginElement((Element2)border);
		painter.__n5feceb66ffc86f38d952786c(border);
	}

	public override void VisitFill(Border2 border)
	{
		painter.__nd4735e3a265e16eee03f5971(border);
		// The fill is painted before the stroke so the outline stays on top. Either step is
		// skipped when its spec is null.
		if (border.__n2c624232cdd221771294dfbb() != null)
		{
			using (Brush brush = BrushFactory.__n5feceb66ffc86f38d952786c(border.__n2c624232cdd221771294dfbb()))
			{
				canvas.FillPath(brush, painter.__n5feceb66ffc86f38d952786c());
			}
		}
		if (border.__n5feceb66ffc86f38d952786c() != null)
		{
			using (Pen pen = PenFactory.__n5feceb66ffc86f38d952786c(border.__n5feceb66ffc86f38d952786c()))
			{
				canvas.DrawPath(pen, painter.__n5feceb66ffc86f38d952786c());
			}
		}
		EndElement((Element2)border);
	}

	public override void VisitShape(PathData2 path)
	{
		painter.__n5feceb66ffc86f38d952786c(path);
	}

	public override void VisitShapeContent(PathData2 path)
	{
		painter.__n6b86b273ff34fce19d6b804e(path);
	}

	public override void VisitPicture(LineSegment segment)
	{
		painter.__n5feceb66ffc86f38d952786c(segment);
	}

	public override void VisitLine(BezierSegment segment)
	{
		painter.__n5feceb66ffc86f38d952786c(segment);
	}

	public override void VisitImageElement(IPictureElement element)
	{
		try
		{
			// If drawing throws anything, the call is retried once with the element returned by
			// IPictureElement.__n5feceb66ffc86f38d952786c. An exception from the retry propagates.
			DrawPicture(element);
		}
		catch
		{
			DrawPicture(IPictureElement.__n5feceb66ffc86f38d952786c(element));
		}
	}

	private Image ShrinkImage(Image image, float maxWidth, float maxHeight)
	{
		// An image that already fits is returned as the same instance. Otherwise a new bitmap is
		// stretched to the truncated limits without keeping the aspect ratio. For example, a
		// 400x200 image with limits 100.7x50.2 becomes 100x50.
		if (image.Width <= maxWidth && image.Height <= maxHeight)
		{
			return image;
		}
		int width = image.Width;
		int height = image.Height;
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		int num5 = (int)maxWidth;
		int num6 = (int)maxHeight;
		// Limits below 1 are raised to 1 so the Bitmap constructor gets positive sizes.
		if (num5 <= 0)
		{
			num5 = 1;
		}
		if (num6 <= 0)
		{
			num6 = 1;
		}
		Bitmap bitmap = new Bitmap(num5, num6);
		bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
		using (Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
		{
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphics.DrawImage(image, new Rectangle(num3, num4, num5, num6), new Rectangle(num, num2, width, height), GraphicsUnit.Pixel);
			graphics.Dispose();
		}
		return bitmap;
	}

	private void DrawPicture(IPictureElement element)
	{
		Image image = Image.FromStream(new MemoryStream(element.__n19581e27de7ced00ff1ce50b()));
		if (image is Metafile)
		{
			// Metafiles are replaced by a raster bitmap. RasterizeMetafile disposes the original.
			image = ConvertMetafile(image);
		}
		ImageFlags imageFlags = element.__n4b227777d4dd1fc61c6f884f();
		ImageAttributes imageAttributes = null;
		if (element.__n7902699be42c8a8e46fbbb45() != null)
		{
			imageAttributes = new ImageAttributes();
			imageAttributes.SetColorKey(element.__n7902699be42c8a8e46fbbb45().__nd4735e3a265e16eee03f5971().__n2c624232cdd221771294dfbb(), element.__n7902699be42c8a8e46fbbb45().__n6b86b273ff34fce19d6b804e().__n2c624232cdd221771294dfbb());
		}
		GraphicsUnit pageUnit = GraphicsUnit.Pixel;
		// The source rectangle starts as the full image bounds in pixels.
		RectangleF rectangleF = image.GetBounds(ref pageUnit);
		RectangleF rectangleF2 = element.__nd4735e3a265e16eee03f5971();
		// DrawImage maps the source onto the parallelogram given by the upper-left, upper-right
		// and lower-left corners of the element's rectangle.
		PointF[] destPoints = new PointF[3];
		destPoints[0] = rectangleF2.Location;
		destPoints[1] = new PointF(rectangleF2.X + rectangleF2.Width, rectangleF2.Y);
		destPoints[2] = new PointF(rectangleF2.X, rectangleF2.Y + rectangleF2.Height);
		// The source rectangle is replaced by imageFlags.__n5feceb66ffc86f38d952786c(rectangleF)
		// unless the ImageFlags check is true.
		if (!ImageFlags.__n5feceb66ffc86f38d952786c(imageFlags))
		{
			rectangleF = imageFlags.__n5feceb66ffc86f38d952786c(rectangleF);
		}
		if (hasCustomTransform)
		{
			// The destination size is multiplied by two values of the transform reached through
			// the element. ResampleImage may dispose the image and return a new one, so the source
			// rectangle is reset to the returned image's full size.
			TransformMatrix transform = (((Document2)element).__n535fa30d7e25dd8a49f15367() as IElementVisitor).__n5feceb66ffc86f38d952786c();
			float num = rectangleF2.Width * transform.__nb17ef6d19c7a5b1ee83b907c();
			float num2 = rectangleF2.Height * transform.__n6b51d431df5d7f141cbececc();
			image = ResampleImage(image, num, num2);
			rectangleF = new RectangleF(0f, 0f, image.Width, image.Height);
		}
		canvas.DrawImage(image, destPoints, rectangleF, pageUnit, imageAttributes);
		if (image != null)
		{
			image.Dispose();
		}
	}

	private Image RenderToBitmap(Image image, RectangleF destRect, RectangleF sourceRect, GraphicsUnit unit, ImageAttributes attributes)
	{
		Bitmap bitmap;
		try
		{
			// The bitmap matches the destination size when both sides are positive. If not, or if
			// that allocation throws, it falls back to the image's own size.
			if (destRect.Height > 0f && destRect.Width > 0f)
			{
				bitmap = new Bitmap((int)destRect.Width, (int)destRect.Height);
			}
			else
			{
				bitmap = new Bitmap(image.Width, image.Height);
			}
		}
		catch
		{
			bitmap = new Bitmap(image.Width, image.Height);
		}
		using (Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
		{
			PointF[] destPoints = new PointF[3];
			destPoints[0] = destRect.Location;
			destPoints[1] = new PointF(destRect.X + destRect.Width, destRect.Y);
			destPoints[2] = new PointF(destRect.X, destRect.Y + destRect.Height);
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphics.DrawImage(image, destPoints, sourceRect, unit, attributes);
			graphics.Dispose();
		}
		return bitmap;
	}

	private Bitmap RasterizeMetafile(Image image, SizeF resolution)
	{
		int num = 300;
		int width;
		int height;
		while (true)
		{
			// The target starts at 300 DPI and is halved until the pixel count is no more than
			// 10,485,760. For example, a 2000x1500 metafile at 96 DPI gives 6250x4687 at 300,
			// which is too large, and 3125x2343 at 150, which fits.
			float num2 = (float)num / resolution.Height;
			float num3 = (float)num / resolution.Width;
			width = (int)(image.Width * num3);
			height = (int)(image.Height * num2);
			if (!IsTooLarge(width, height))
			{
				break;
			}
			num /= 2;
		}
		Bitmap bitmap = new Bitmap(width, height);
		bitmap.SetResolution(num, num);
		using (Graphics graphics = GetGraphics(bitmap))
		{
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphics.DrawImage(image, 0, 0);
			// The source metafile is disposed here, so callers must use only the returned bitmap.
			image.Dispose();
		}
		return bitmap;
	}

	private Graphics GetGraphics(Image image)
	{
		return System.Drawing.Graphics.FromImage(image);
	}

	private Bitmap ConvertMetafile(Image image)
	{
		if (image == null)
		{
			return null;
		}
		// A null image returns null. Otherwise the metafile is rasterized at its own resolution.
		return RasterizeMetafile(image, new SizeF(image.HorizontalResolution, image.VerticalResolution));
	}

	private bool IsTooLarge(int width, int height)
	{
		double num = 10485760.0;
		double num2 = (double)width * height;
		return num2 > num;
	}

	internal Image ResampleImage(Image image, float width, float height)
	{
		Image result = image;
		// Bitmaps above 300 DPI on either axis are redrawn at 300 DPI first. For example, 1200x600
		// at 600 DPI becomes 600x300. The input image is disposed when it is replaced.
		if (image is Bitmap && (image.HorizontalResolution > 300f || image.VerticalResolution > 300f))
		{
			int num3 = (int)Math.Round(image.Width * (300f / image.HorizontalResolution));
			int num4 = (int)Math.Round(image.Height * (300f / image.VerticalResolution));
			Bitmap bitmap = new Bitmap(num3, num4);
			bitmap.SetResolution(300f, 300f);
			using (Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				graphics.DrawImage(image, new RectangleF(0f, 0f, num3, num4));
			}
			image.Dispose();
			result = bitmap;
		}
		// The image is capped at 6.25 pixels per unit of the requested size. For width 40 and
		// height 20 the cap is 250x125, so a 600x300 image is redrawn to exactly 250x125 and the
		// intermediate image is disposed.
		if (width * 6.25 < result.Width || height * 6.25 < result.Height)
		{
			int num = (int)Math.Round(width * 6.25);
			int num2 = (int)Math.Round(height * 6.25);
			Bitmap bitmap = new Bitmap(num, num2);
			bitmap.SetResolution(result.HorizontalResolution, result.VerticalResolution);
			using (Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				graphics.DrawImage(result, new RectangleF(0f, 0f, num, num2));
			}
			result.Dispose();
			return bitmap;
		}
		return result;
	}

	private void BeginElement(Element2 element)
	{
		// The full graphics state is always saved first, so EndElement can always pop stateStack
		// even when neither check passes.
		stateStack.Push(canvas.Save());
		if (StateChecks.__n6b86b273ff34fce19d6b804e(element))
		{
			transformStack.Push(canvas.Transform.Clone());
			using (Matrix matrix = MatrixFactory.__n6b86b273ff34fce19d6b804e(element.__n5feceb66ffc86f38d952786c()))
			{
				// The offset is prepended only while the transform is still identity. Nested
				// elements therefore do not add it again, and elements that fail the transform
				// check never receive it.
				if (!offset.IsEmpty && canvas.Transform.IsIdentity)
				{
					canvas.TranslateTransform(offset.X, offset.Y, MatrixOrder.Prepend);
				}
				canvas.MultiplyTransform(matrix, MatrixOrder.Prepend);
			}
		}
		if (StateChecks.__n5feceb66ffc86f38d952786c(element))
		{
			// The current clip is copied, then the painter is filled with the element's clip
			// shape, and the clip is intersected with that path. Nested clips can therefore only
			// shrink.
			clipStack.Push(canvas.Clip.Clone());
			((Document2)element.__n6b86b273ff34fce19d6b804e()).__n5feceb66ffc86f38d952786c(painter);
			canvas.SetClip(painter.__n5feceb66ffc86f38d952786c(), CombineMode.Intersect);
		}
	}

	private void EndElement(Element2 element)
	{
		// Entries are popped in the reverse order of BeginElement. Both StateChecks tests must
		// give the same answers as at Begin, or the stacks fall out of step.
		if (StateChecks.__n5feceb66ffc86f38d952786c(element))
		{
			canvas.Clip = (Region)clipStack.Pop();
		}
		if (StateChecks.__n6b86b273ff34fce19d6b804e(element))
		{
			canvas.Transform = (Matrix)transformStack.Pop();
		}
		canvas.Restore((GraphicsState)stateStack.Pop());
	}

	static PageRenderer()
	{
		// The shared generic format is copied so it is not modified. Adding MeasureTrailingSpaces
		// makes trailing spaces count during layout.
		stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
	}
}
