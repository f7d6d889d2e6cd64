/*
 * Draws a tree of DrawingElement objects onto a GDI+ Graphics by acting as a PathVisitor, and can
 * mirror fills, strokes, images and transforms onto a WPF DrawingContext. Each Render overload
 * switches the page to point units, visits the tree and then puts the caller's page unit and scale
 * back. Between BeginPath and EndPath the geometry builds up in the shared emitter, and EndPath
 * then fills and strokes the finished path. ApplyTransform and RestoreTransform push and pop the
 * state, transform and clip stacks, so every Begin call must be matched by its End call in nested
 * order. Pictures are decoded from bytes, metafiles are turned into bitmaps, and images can be
 * downsampled when isRasterized is set.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

internal class GraphicsRenderer : PathVisitor
{
	/// <summary>
	/// Shared by all instances and set up once in the static constructor, so text measures and
	/// draws the same way on every call.
	/// </summary>
	private static StringFormat stringFormat;

	/// <summary>
	/// Builds the GDI+ path and the WPF geometry for the current path or clip. Clips reuse it too,
	/// so its GraphicsPath holds whichever geometry was visited last.
	/// </summary>
	private GeometryPathConverter emitter;

	private Stack transformStack;

	private Stack clipStack;

	private Stack stateStack;

	/// <summary>
	/// Created anew for each Render call and disposed when the visit ends. It is passed to
	/// FontFactory when fonts are created.
	/// </summary>
	private GraphicsStateSnapshot savedState;

	/// <summary>
	/// Stays null unless the DrawingContext overload received a context. Every WPF mirroring step
	/// checks it first.
	/// </summary>
	private DrawingContextWrapper drawingContext;

	internal Stack pathStack;

	internal int currentIndex;

	private WpfConverter instance;

	private Graphics graphics;

	internal bool isRasterized;

	/// <summary>
	/// Added as a translation only when the Graphics transform is still identity, which means only
	/// at the first transformed element.
	/// </summary>
	private PointF offset;

	/// <summary>
	/// Sets the page to points at scale 1 so that element coordinates map directly. The old unit
	/// and scale are restored once Accept returns.
	/// </summary>
	public void Render(DrawingElement path, Graphics graphics)
	{
		if (path == null)
		{
			throw new ArgumentNullException("path");
		}
		if (graphics == null)
		{
			throw new ArgumentNullException("graphics");
		}
		GraphicsUnit pageUnit = graphics.PageUnit;
		graphics.PageUnit = GraphicsUnit.Point;
		float pageScale = graphics.PageScale;
		graphics.PageScale = 1f;
		this.graphics = graphics;
		using (savedState = new GraphicsStateSnapshot())
		{
			path.Accept((PathVisitor)this);
		}
		graphics.PageScale = pageScale;
		graphics.PageUnit = pageUnit;
	}

	public void Render(DrawingElement path, Graphics graphics, PointF offset)
	{
		if (path == null)
		{
			throw new ArgumentNullException("path");
		}
		if (graphics == null)
		{
			throw new ArgumentNullException("graphics");
		}
		GraphicsUnit pageUnit = graphics.PageUnit;
		graphics.PageUnit = GraphicsUnit.Point;
		float pageScale = graphics.PageScale;
		graphics.PageScale = 1f;
		this.graphics = graphics;
		this.offset = offset;
		using (savedState = new GraphicsStateSnapshot())
		{
			path.Accept((PathVisitor)this);
		}
		graphics.PageScale = pageScale;
		graphics.PageUnit = pageUnit;
	}

	/// <summary>
	/// Has the same flow as the basic overload, plus a WPF context wrapper when context is not
	/// null. A wrapper left by an earlier call stays in place if context is null.
	/// </summary>
	public void Render(DrawingElement path, Graphics graphics, System.Windows.Media.DrawingContext context)
	{
		if (path == null)
		{
			throw new ArgumentNullException("path");
		}
		if (graphics == null)
		{
			throw new ArgumentNullException("graphics");
		}
		GraphicsUnit pageUnit = graphics.PageUnit;
		graphics.PageUnit = GraphicsUnit.Point;
		float pageScale = graphics.PageScale;
		graphics.PageScale = 1f;
		this.graphics = graphics;
		if (context != null)
		{
			drawingContext = new DrawingContextWrapper(context);
		}
		using (savedState = new GraphicsStateSnapshot())
		{
			path.Accept((PathVisitor)this);
		}
		graphics.PageScale = pageScale;
		graphics.PageUnit = pageUnit;
	}

	/// <summary>
	/// Prepends the scale to a transform built by CreateTransform, renders, then restores the
	/// caller's transform. It returns size run through ConvertToPoints and multiplied by scale. For
	/// example, with scale 2 in Point units, size 100x50 returns 200x100.
	/// </summary>
	public SizeF RenderScaled(DrawingElement path, SizeF size, Graphics graphics, float x, float y, float scale)
	{
		if (path == null)
		{
			throw new ArgumentNullException("path");
		}
		if (graphics == null)
		{
			throw new ArgumentNullException("graphics");
		}
		if (scale <= 0f)
		{
			throw new ArgumentOutOfRangeException("scale");
		}
		Matrix matrix = CreateTransform(graphics, x, y);
		matrix.Scale(scale, scale, MatrixOrder.Prepend);
		Matrix transform = graphics.Transform;
		graphics.Transform = matrix;
		Render(path, graphics);
		graphics.Transform = transform;
		PointF point = ConvertToPoints(size.ToPointF(), graphics);
		return new SizeF(point.X * scale, point.Y * scale);
	}

	/// <summary>
	/// Picks the largest uniform scale that fits size into width by height. For example, size
	/// 200x100 in a 100x100 area in Point units gives scaleX 0.5 and scaleY 1, so the scale is 0.5.
	/// A zero size component makes the ratio infinite, and Math.Min then picks the other one.
	/// </summary>
	public float RenderToFit(DrawingElement path, SizeF size, Graphics graphics, float x, float y, float width, float height)
	{
		if (path == null)
		{
			throw new ArgumentNullException("path");
		}
		if (graphics == null)
		{
			throw new ArgumentNullException("graphics");
		}
		if (width <= 0f)
		{
			throw new ArgumentOutOfRangeException("width");
		}
		if (height <= 0f)
		{
			throw new ArgumentOutOfRangeException("height");
		}
		Matrix matrix = CreateTransform(graphics, x, y);
		PointF area = ConvertFromPoints(new PointF(width, height), graphics);
		float scaleX = area.X / size.Width;
		float scaleY = area.Y / size.Height;
		float scale = Math.Min(scaleX, scaleY);
		matrix.Scale(scale, scale, MatrixOrder.Prepend);
		Matrix transform = graphics.Transform;
		graphics.Transform = matrix;
		Render(path, graphics);
		graphics.Transform = transform;
		return scale;
	}

	/// <summary>
	/// Keeps the linear part of the current transform and converts its offset, and the x and y
	/// position, from points into the current page units. The position is then prepended so it is
	/// applied in the local space before the existing transform.
	/// </summary>
	private static Matrix CreateTransform(Graphics graphics, float x, float y)
	{
		Matrix transform = graphics.Transform;
		PointF origin = ConvertFromPoints(new PointF(transform.OffsetX, transform.OffsetY), graphics);
		float[] elements = transform.Elements;
		Matrix matrix = new Matrix(elements[0], elements[1], elements[2], elements[3], origin.X, origin.Y);
		PointF translation = ConvertFromPoints(new PointF(x, y), graphics);
		matrix.Translate(translation.X, translation.Y, MatrixOrder.Prepend);
		return matrix;
	}

	/// <summary>
	/// Maps a value in points to the current PageUnit, then multiplies by PageScale. World and
	/// Point pass through unchanged. Display uses a fixed 100 DPI when both DPI values are at least
	/// 300, and the device DPI otherwise. Document is treated as 300 DPI. Any other unit throws.
	/// </summary>
	private static PointF ConvertFromPoints(PointF point, Graphics graphics)
	{
		switch (graphics.PageUnit)
		{
		case GraphicsUnit.World:
		case GraphicsUnit.Point:
			break;
		case GraphicsUnit.Display:
			if (graphics.DpiX >= 300f && graphics.DpiY >= 300f)
			{
				point.X = (float)MathUnitConverter.PointToPixel((double)point.X, 100.0);
				point.Y = (float)MathUnitConverter.PointToPixel((double)point.Y, 100.0);
			}
			else
			{
				point.X = (float)MathUnitConverter.PointToPixel((double)point.X, (double)graphics.DpiX);
				point.Y = (float)MathUnitConverter.PointToPixel((double)point.Y, (double)graphics.DpiY);
			}
			break;
		case GraphicsUnit.Pixel:
			point.X = (float)MathUnitConverter.PointToPixel((double)point.X, (double)graphics.DpiX);
			point.Y = (float)MathUnitConverter.PointToPixel((double)point.Y, (double)graphics.DpiY);
			break;
		case GraphicsUnit.Inch:
			point.X = (float)MathUnitConverter.PointToInch(point.X);
			point.Y = (float)MathUnitConverter.PointToInch(point.Y);
			break;
		case GraphicsUnit.Document:
			point.X = (float)MathUnitConverter.PointToPixel((double)point.X, 300.0);
			point.Y = (float)MathUnitConverter.PointToPixel((double)point.Y, 300.0);
			break;
		case GraphicsUnit.Millimeter:
			point.X = (float)MathUnitConverter.PointToMillimeter((double)point.X);
			point.Y = (float)MathUnitConverter.PointToMillimeter((double)point.Y);
			break;
		default:
			throw new InvalidOperationException("");
		}
		// PageScale is applied last, so with PageScale 2 one point becomes twice its unit value.
		return new PointF(point.X * graphics.PageScale, point.Y * graphics.PageScale);
	}

	private static PointF ConvertToPoints(PointF point, Graphics graphics)
	{
		// Finds how many page units one point is, and divides by that. If one point converts to 2
		// units, 10 units give 5 points.
		PointF unit = ConvertFromPoints(new PointF(1f, 1f), graphics);
		return new PointF(point.X / unit.X, point.Y / unit.Y);
	}

	public override void VisitText(IPathContext textElement)
	{
		// Fonts smaller than 0.1 are skipped before any transform is pushed, so no
		// RestoreTransform is needed on that path.
		if (textElement.Font.Size < 0.1f)
		{
			return;
		}
		ApplyTransform((ITransformable)textElement);
		PointF location = new PointF(textElement.X, textElement.Y);
		if (CurveHandlers.NotEquals(textElement.Fill, CurveHandlers.Empty))
		{
			IPathFrame frame = new IPathFrame(textElement.Fill);
			using (Brush brush = BrushFactory.CreateBrush((FillInfo)frame))
			{
				using (Font font = FontFactory.CreateFont(textElement.Font, savedState))
				{
					graphics.DrawString(textElement.Text, font, brush, location, stringFormat);
				}
			}
		}
		if (CurveHandlers.NotEquals(textElement.StrokeColor, CurveHandlers.Empty))
		{
			// The outline is built with the element's font size rather than the size of the
			// created font, then stroked with a pen made from the stroke color.
			GraphicsPath path = new GraphicsPath();
			using (Font font = FontFactory.CreateFont(textElement.Font, savedState))
			{
				path.AddString(textElement.Text, font.FontFamily, (int)font.Style, textElement.Font.Size, location, stringFormat);
			}
			StrokeInfo stroke = new StrokeInfo(textElement.StrokeColor);
			using (Pen pen = PenFactory.CreatePen(stroke))
			{
				graphics.DrawPath(pen, path);
			}
		}
		RestoreTransform((ITransformable)textElement);
	}

	public override void BeginGroup(ExportContext group)
	{
		ApplyTransform((ITransformable)group);
	}

	public override void EndGroup(ExportContext group)
	{
		RestoreTransform((ITransformable)group);
	}

	/// <summary>
	/// The transform and clip are applied before the emitter starts collecting, so the later fill
	/// and stroke happen under them.
	/// </summary>
	public override void BeginPath(IElement element)
	{
		ApplyTransform((ITransformable)element);
		((PathVisitor)emitter).BeginPath(element);
	}

	public override void EndPath(IElement element)
	{
		// The emitter must finish first so that both GraphicsPath and Geometry are complete before
		// the fill and stroke use them.
		emitter.EndPath(element);
		if (element.Fill != null)
		{
			using (Brush brush = BrushFactory.CreateBrush(element.Fill))
			{
				graphics.FillPath(brush, emitter.GraphicsPath);
				if (drawingContext != null)
				{
					drawingContext.DrawGeometry(BrushFactory.CreateWpfBrush(element.Fill), null, emitter.Geometry);
				}
			}
		}
		if (element.Stroke != null)
		{
			using (Pen pen = PenFactory.CreatePen(element.Stroke))
			{
				graphics.DrawPath(pen, emitter.GraphicsPath);
				if (drawingContext != null)
				{
					// The WPF pen is converted from the GDI+ pen, so both outputs share one stroke
					// description.
					drawingContext.DrawGeometry(null, Converter.ToWpf(pen), emitter.Geometry);
				}
			}
		}
		RestoreTransform((ITransformable)element);
	}

	public override void BeginFigure(IImageElement figure)
	{
		((PathVisitor)emitter).BeginFigure(figure);
	}

	public override void EndFigure(IImageElement figure)
	{
		emitter.EndFigure(figure);
	}

	public override void AddLinePoints(ILineElement line)
	{
		((PathVisitor)emitter).AddLinePoints(line);
	}

	public override void AddBezierCurve(BezierCommand curve)
	{
		((PathVisitor)emitter).AddBezierCurve(curve);
	}

	/// <summary>
	/// If decoding or drawing throws for any reason, a placeholder built from the picture is drawn
	/// in its place.
	/// </summary>
	public override void DrawPicture(PictureElement picture)
	{
		try
		{
			DrawPictureCore(picture);
		}
		catch
		{
			DrawPictureCore(PictureElement.CreatePlaceholder(picture));
		}
	}

	private void DrawPictureCore(PictureElement picture)
	{
		Image image = Image.FromStream(new MemoryStream(picture.ImageData));
		if (image is Metafile)
		{
			// Metafiles are replaced by a bitmap here, so the steps below always work on a raster
			// image.
			image = RasterizeMetafile(image);
		}
		ImageFormatHelper crop = picture.Crop;
		ImageAttributes attributes = null;
		if (picture.ColorKey != null)
		{
			attributes = new ImageAttributes();
			attributes.SetColorKey(picture.ColorKey.Low.ToColor(), picture.ColorKey.High.ToColor());
		}
		GraphicsUnit unit = GraphicsUnit.Pixel;
		RectangleF sourceRect = image.GetBounds(ref unit);
		RectangleF bounds = picture.Bounds;
		// DrawImage with three points takes the upper-left, upper-right and lower-left corners, so
		// the image fills the bounds rectangle.
		PointF[] destPoints = new PointF[3];
		destPoints[0] = bounds.Location;
		destPoints[1] = new PointF(bounds.X + bounds.Width, bounds.Y);
		destPoints[2] = new PointF(bounds.X, bounds.Y + bounds.Height);
		if (!ImageFormatHelper.IsEmpty(crop))
		{
			sourceRect = crop.Apply(sourceRect);
		}
		// Sizes the image from the parent group's scale times the bounds. The source rectangle is
		// reset because Downsample can return a smaller bitmap.
		if (isRasterized)
		{
			AffineTransform transform = (((DrawingElement)picture).Parent as ExportContext).Transform;
			float width = bounds.Width * transform.ScaleX;
			float height = bounds.Height * transform.ScaleY;
			image = Downsample(image, width, height);
			sourceRect = new RectangleF(0f, 0f, image.Width, image.Height);
		}
		graphics.DrawImage(image, destPoints, sourceRect, unit, attributes);
		if (drawingContext != null)
		{
			// WPF gets a separate bitmap with the crop and color key already applied, which is
			// disposed once it has been drawn.
			Image rendered = RenderToBitmap(image, bounds, sourceRect, unit, attributes);
			drawingContext.DrawImage((System.Windows.Media.ImageSource)Converter.ToWpf(rendered), Converter.ToWpf(bounds));
			rendered.Dispose();
		}
		if (image != null)
		{
			image.Dispose();
		}
	}

	private Image RenderToBitmap(Image image, RectangleF destination, RectangleF source, GraphicsUnit unit, ImageAttributes attributes)
	{
		Bitmap bitmap = null;
		try
		{
			// Uses the truncated destination size when it is positive. If that size is not
			// positive, or creating the bitmap throws, it falls back to the image's own pixel
			// size.
			if (destination.Width > 0f && destination.Height > 0f)
			{
				bitmap = new Bitmap((int)destination.Width, (int)destination.Height);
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
		using (Graphics g = Graphics.FromImage(bitmap))
		{
			PointF[] destPoints = new PointF[3];
			destPoints[0] = destination.Location;
			destPoints[1] = new PointF(destination.X + destination.Width, destination.Y);
			destPoints[2] = new PointF(destination.X, destination.Y + destination.Height);
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.DrawImage(image, destPoints, source, unit, attributes);
			g.Dispose();
		}
		return bitmap;
	}

	/// <summary>
	/// Starts at 300 DPI and halves the DPI until the pixel area is no more than 10485760. For
	/// example, a 2000x2000 image at 96 DPI would be 6250x6250 at 300 DPI, which is too large, so
	/// 150 DPI gives 3125x3125. The input image is disposed after it is drawn.
	/// </summary>
	private Bitmap RenderAtResolution(Image image, SizeF resolution)
	{
		int dpi = 300;
		int width;
		int height;
		while (true)
		{
			float scaleY = dpi / resolution.Height;
			float scaleX = dpi / resolution.Width;
			Size size = image.Size;
			width = (int)(size.Width * scaleX);
			height = (int)(image.Size.Height * scaleY);
			if (!IsTooLarge(width, height))
			{
				break;
			}
			dpi /= 2;
		}
		Bitmap bitmap = new Bitmap(width, height);
		bitmap.SetResolution(dpi, dpi);
		using (Graphics g = CreateGraphics(bitmap))
		{
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.DrawImage(image, 0, 0);
			image.Dispose();
		}
		return bitmap;
	}

	private Graphics CreateGraphics(Image image)
	{
		return Graphics.FromImage(image);
	}

	private Bitmap RasterizeMetafile(Image image)
	{
		if (image == null)
		{
			return null;
		}
		return RenderAtResolution(image, new SizeF(image.HorizontalResolution, image.VerticalResolution));
	}

	private bool IsTooLarge(int width, int height)
	{
		double limit = 10485760.0;
		double area = (double)width * (double)height;
		return area > limit;
	}

	/// <summary>
	/// First brings bitmaps above 300 DPI down to 300 DPI, so 1200x1200 at 600 DPI becomes 600x600.
	/// It then caps each side at the target size times 6.25, so a width of 40 limits the image to
	/// 250. The input is disposed whenever a new bitmap replaces it.
	/// </summary>
	internal Image Downsample(Image image, float width, float height)
	{
		Image result = image;
		if (image is Bitmap && (image.HorizontalResolution > 300f || image.VerticalResolution > 300f))
		{
			int scaledWidth = (int)Math.Round((double)(image.Width * (300f / image.HorizontalResolution)));
			int scaledHeight = (int)Math.Round((double)(image.Height * (300f / image.VerticalResolution)));
			Bitmap resampled = new Bitmap(scaledWidth, scaledHeight);
			resampled.SetResolution(300f, 300f);
			using (Graphics g = Graphics.FromImage(resampled))
			{
				g.DrawImage(image, new RectangleF(0f, 0f, scaledWidth, scaledHeight));
			}
			image.Dispose();
			result = resampled;
		}
		if (width * 6.25 < result.Width || height * 6.25 < result.Height)
		{
			int targetWidth = (int)Math.Round(width * 6.25);
			int targetHeight = (int)Math.Round(height * 6.25);
			Bitmap bitmap = new Bitmap(targetWidth, targetHeight);
			bitmap.SetResolution(result.HorizontalResolution, result.VerticalResolution);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.DrawImage(result, new RectangleF(0f, 0f, targetWidth, targetHeight));
			}
			result.Dispose();
			return bitmap;
		}
		return result;
	}

	private void ApplyTransform(ITransformable element)
	{
		// A state is pushed for every element, even one with no transform or clip, so
		// RestoreTransform can always pop exactly one.
		stateStack.Push(graphics.Save());
		if (TransformChecker.HasTransform(element))
		{
			transformStack.Push(graphics.Transform.Clone());
			using (Matrix matrix = MatrixHelper.ToGdiMatrix(element.Transform))
			{
				if (!offset.IsEmpty && graphics.Transform.IsIdentity)
				{
					graphics.TranslateTransform(offset.X, offset.Y, MatrixOrder.Prepend);
				}
				graphics.MultiplyTransform(matrix, MatrixOrder.Prepend);
				if (drawingContext != null)
				{
					// Only one WPF transform is kept on the context. It holds the full current
					// GDI+ matrix, so the last one is popped before the new one is pushed.
					if (drawingContext.TransformCount > 0)
					{
						drawingContext.PopTransform();
					}
					System.Windows.Media.TransformGroup transformGroup = new System.Windows.Media.TransformGroup();
					System.Windows.Media.MatrixTransform identity = new System.Windows.Media.MatrixTransform();
					identity.Matrix = default(System.Windows.Media.Matrix);
					transformGroup.Children.Add(identity);
					System.Windows.Media.MatrixTransform current = new System.Windows.Media.MatrixTransform();
					current.Matrix = new System.Windows.Media.Matrix(graphics.Transform.Elements[0], graphics.Transform.Elements[1], graphics.Transform.Elements[2], graphics.Transform.Elements[3], graphics.Transform.OffsetX, graphics.Transform.OffsetY);
					transformGroup.Children.Add(current);
					drawingContext.PushTransform(transformGroup);
				}
			}
		}
		if (TransformChecker.HasClip(element))
		{
			clipStack.Push(graphics.Clip.Clone());
			((DrawingElement)element.Clip).Accept((PathVisitor)emitter);
			graphics.SetClip(emitter.GraphicsPath, CombineMode.Intersect);
		}
	}

	private void RestoreTransform(ITransformable element)
	{
		// Undoes ApplyTransform in reverse: the clip, then the transform, then the saved graphics
		// state. The same HasClip and HasTransform checks decide which stacks are popped.
		if (TransformChecker.HasClip(element))
		{
			graphics.Clip = (Region)clipStack.Pop();
		}
		if (TransformChecker.HasTransform(element))
		{
			graphics.Transform = (Matrix)transformStack.Pop();
		}
		graphics.Restore((GraphicsState)stateStack.Pop());
	}

	static GraphicsRenderer()
	{
		// Typographic format with trailing spaces measured, so both drawn and outlined text keep
		// their spaces and avoid GDI+ padding.
		stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
	}

	/// <summary>
	/// Created on first use if it is null. The constructor already sets it, so normally the
	/// existing instance is returned.
	/// </summary>
	internal WpfConverter Converter
	{
		get
		{
			if (instance == null)
			{
				instance = new WpfConverter();
			}
			return instance;
		}
	}

	public GraphicsRenderer()
	{
		emitter = new GeometryPathConverter();
		transformStack = new Stack();
		clipStack = new Stack();
		stateStack = new Stack();
		pathStack = new Stack();
		currentIndex = -1;
		instance = new WpfConverter();
	}
}
