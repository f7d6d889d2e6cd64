using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

/// <summary>
/// Defines the <see cref="GraphicsRenderer" />
/// </summary>
internal class GraphicsRenderer : ElementVisitor
{
	private Graphics _graphics;
	private PointF _drawingPosition;
	private static readonly StringFormat _format;
	private RenderScope _scope;
	private readonly ShapeVisitor _draw_visitor = new ShapeVisitor();
	private readonly Stack _graphicsTransform = new Stack();
	private readonly Stack _graph_clips = new Stack();
	private readonly Stack _graphicsState = new Stack();

	/// <summary>
	/// Draws the specified <see cref="Drawable"/>
	/// to the specified <see cref="Graphics"/>.
	/// </summary>
	/// <param name="DocxDocument">
	/// The <see cref="Drawable"/> instance containing
	/// the page to draw.
	/// </param>
	/// <param name="graphics">
	/// The <see cref="Graphics"/>
	/// object on which the document is to be drawn.
	/// </param>
	public void RenderPage(Drawable DocxDocument, Graphics graphics)
	{
		if (DocxDocument == null)
			throw new ArgumentNullException("DocxDocument");
		if (graphics == null)
			throw new ArgumentNullException("graphics");

		GraphicsUnit oldGraphicsUnit = graphics.PageUnit;
		graphics.PageUnit = GraphicsUnit.Point;

		float old_page_scale = graphics.PageScale;
		graphics.PageScale = 1.0F;

		_graphics = graphics;

		using (_scope = new RenderScope())
		{
			DocxDocument.Accept(this);
		}

		graphics.PageScale = old_page_scale;
		graphics.PageUnit = oldGraphicsUnit;
	}

	/// <summary>
	/// Draws the specified <see cref="Drawable"/>
	/// to the specified <see cref="Graphics"/>
	/// at the specified location.
	/// </summary>
	/// <param name="doc">
	/// The <see cref="Drawable"/> instance containing
	/// the page to draw.
	/// </param>
	/// <param name="graphics">
	/// The <see cref="Graphics"/>
	/// object on which the document is to be drawn.
	/// </param>
	/// <param name="location">
	/// A <see cref="PointF"/> that specifies the location
	/// of the upper-left corner of the drawn document for graphics.
	/// </param>
	public void RenderPageAt(Drawable doc, Graphics graphics, PointF location)
	{
		if (doc == null)
			throw new ArgumentNullException("doc");
		if (graphics == null)
			throw new ArgumentNullException("graphics");

		GraphicsUnit old_page_unit = graphics.PageUnit;
		graphics.PageUnit = GraphicsUnit.Point;

		float old_page_scale = graphics.PageScale;
		graphics.PageScale = 1.0F;

		_graphics = graphics;
		_drawingPosition = location;

		using (_scope = new RenderScope())
		{
			doc.Accept(this);
		}

		graphics.PageScale = old_page_scale;
		graphics.PageUnit = old_page_unit;
	}


	#region
	/// <summary>
	/// Draws the specified <see cref="Drawable"/>
	/// fitting to the specified size.
	/// </summary>
	/// <param name="doc">
	/// The <see cref="Drawable"/> instance containing
	/// the page to draw.
	/// </param>
	/// <param name="sz">
	/// The <see cref="SizeF"/> structure that defines the size
	/// of the area to be drawn to.
	/// If a page having the document's specification is drawn
	/// with a scaling ratio 1.0, sizing by this must complete nicely.
	/// </param>
	/// <param name="graphics">
	/// The <see cref="Graphics"/> object on which the document is to be drawn.
	/// </param>
	/// <param name="dpiX">The horizontal offset of the drawing, in page units.</param>
	/// <param name="dpiY">The vertical offset of the drawing, in page units.</param>
	/// <param name="scale">
	/// Additional scale factor.
	/// Default value is 1.0.
	/// </param>
	/// <returns>The size of document instead of scaling. </returns>
	/// <exception cref="ArgumentNullException">doc or g is null.</exception>
	/// <exception cref="ArgumentOutOfRangeException">scale &lt;= 0.0.</exception>
	public SizeF MeasureScaledSize(Drawable doc, SizeF sz, Graphics graphics, float dpiX, float dpiY, float scale)
	{
		if (doc == null)
			throw new ArgumentNullException("doc");
		if (graphics == null)
			throw new ArgumentNullException("graphics");
		if (scale <= 0)
			throw new ArgumentOutOfRangeException("scale");

		//
		// Calc state of graphics to draw inside the specified size
		//
		Matrix matrix = AdjustGraphicState(graphics, dpiX, dpiY);
		matrix.Scale(scale, scale, MatrixOrder.Prepend);

		//
		// Do draw with specified transform and scale
		//
		Matrix old_transform = graphics.Transform;
		graphics.Transform = matrix;
		RenderPage(doc, graphics);

		//
		// Restore graphics' transform because the graphics MIGHT be reused 
		//
		graphics.Transform = old_transform;

		//
		// Convert the size using the page unit and page scale of the graphics.
		//
		PointF p = ConvertToDeviceUnits(sz.ToPointF(), graphics);

		//
		// Convert size on dev to size on our metrics, and scales it to page's
		//
		return new SizeF(p.X * scale, p.Y * scale);
	}

	/// <summary>
	/// Draws the specified <see cref="Drawable"/>
	/// fitting to the specified rectangle.
	/// </summary>
	/// <param name="doc">
	/// The <see cref="Drawable"/> instance containing
	/// the page to draw.
	/// </param>
	/// <param name="sz">
	/// The <see cref="SizeF"/> structure that specifies the size
	/// of the document to be drawn.
	/// </param>
	/// <param name="graphics">
	/// The <see cref="Graphics"/> object on which the document is to be drawn.
	/// </param>
	/// <param name="dpiX">The horizontal offset of the drawing, in page units.</param>
	/// <param name="dpiY">The vertical offset of the drawing, in page units.</param>
	/// <param name="area_width">
	/// The width of the area to draw to.
	/// </param>
	/// <param name="area_height">
	/// The height of the area to draw to.
	/// </param>
	/// <returns>
	/// The ratio of sizing that were calculated by fitting
	/// to the specified rectangle described by the parameters.
	/// </returns>
	/// <exception cref="ArgumentNullException">doc or g is null.</exception>
	/// <exception cref="ArgumentOutOfRangeException">
	/// area_width or area_height is less than or equal to 0.
	/// </exception>
	public float FitScale(Drawable doc, SizeF sz, Graphics graphics, float dpiX, float dpiY,
		float area_width, float area_height)
	{
		if (doc == null)
			throw new ArgumentNullException("doc");
		if (graphics == null)
			throw new ArgumentNullException("graphics");
		if (area_width <= 0)
			throw new ArgumentOutOfRangeException("a_w");
		if (area_height <= 0)
			throw new ArgumentOutOfRangeException("a_h");

		//
		// Calc state of graphics to draw inside specified rectangle
		//
		Matrix matrix = AdjustGraphicState(graphics, dpiX, dpiY);

		//
		// converts area's size into device's coords
		//
		PointF wh = ConvertToDeviceUnits(new PointF(area_width, area_height), graphics);

		//
		// 1. Calc the scaling rate between the size of area and the doc's one.
		// 2. Gets best scale using rate's min.
		//
		float scale_w = wh.X / sz.Width;
		float scale_h = wh.Y / sz.Height;
		float scale = (float)Math.Min(scale_w, scale_h);
		matrix.Scale(scale, scale, MatrixOrder.Prepend);

		//
		// Do draw with specified transform and scale
		//
		Matrix old_transform = graphics.Transform;
		graphics.Transform = matrix;
		RenderPage(doc, graphics);

		//
		// Restore graphics' transform because the graphics MIGHT be reused 
		//
		graphics.Transform = old_transform;

		return scale;
	}

	/// <summary>
	/// Calculates a transform for drawing the page to fit in a predetermined
	/// size. It keeps the linear part of the current transform of the graphics,
	/// converts its translation into points and moves the origin by the
	/// specified offset.
	/// </summary>
	/// <param name="g">The graphics whose transform is the starting point.</param>
	/// <param name="dpiX">The horizontal offset, in page units.</param>
	/// <param name="dpiY">The vertical offset, in page units.</param>
	private static Matrix AdjustGraphicState(Graphics g, float dpiX, float dpiY)
	{
		Matrix matrix = g.Transform;
		PointF p = ConvertToDeviceUnits(new PointF(matrix.OffsetX, matrix.OffsetY), g);

		float[] mx = matrix.Elements;
		matrix = new Matrix(mx[0], mx[1], mx[2], mx[3], p.X, p.Y);

		p = ConvertToDeviceUnits(new PointF(dpiX, dpiY), g);
		matrix.Translate(p.X, p.Y, MatrixOrder.Prepend);

		return matrix;
	}

	/// <summary>
	/// Converts page units to points, scaled by the page scale of the graphics.
	/// </summary>
	/// <param name="coords">The coordinate.</param>
	/// <param name="g">The graphics whose page unit and page scale are used.</param>
	/// <returns>The converted coordinate.</returns>
	private static PointF ConvertToDeviceUnits(PointF coords, Graphics g)
	{
		GraphicsUnit pageUnit = g.PageUnit;
		switch (pageUnit)
		{
			case GraphicsUnit.World:
			case GraphicsUnit.Point:
				break;
			case GraphicsUnit.Display:
				if (g.DpiX >= 300 && g.DpiY >= 300)
				{
					coords.X = (float)UnitConverter2.PixelsToPoints(coords.X, 100d);
					coords.Y = (float)UnitConverter2.PixelsToPoints(coords.Y, 100d);
				}
				else
				{
					coords.X = (float)UnitConverter2.PixelsToPoints(coords.X, g.DpiX);
					coords.Y = (float)UnitConverter2.PixelsToPoints(coords.Y, g.DpiY);
				}
				break;
			case GraphicsUnit.Pixel:
				coords.X = (float)UnitConverter2.PixelsToPoints(coords.X, g.DpiX);
				coords.Y = (float)UnitConverter2.PixelsToPoints(coords.Y, g.DpiY);
				break;
			case GraphicsUnit.Inch:
				coords.X = (float)UnitConverter2.InchesToPoints(coords.X);
				coords.Y = (float)UnitConverter2.InchesToPoints(coords.Y);
				break;
			case GraphicsUnit.Document:
				coords.X = (float)UnitConverter2.PixelsToPoints(coords.X, 300d);
				coords.Y = (float)UnitConverter2.PixelsToPoints(coords.Y, 300d);
				break;
			case GraphicsUnit.Millimeter:
				coords.X = (float)UnitConverter2.MillimetersToPoints(coords.X);
				coords.Y = (float)UnitConverter2.MillimetersToPoints(coords.Y);
				break;
			default:
				throw new InvalidOperationException("");
		}
		return new PointF(coords.X * g.PageScale, coords.Y * g.PageScale);
	}

	/// <summary>
	/// Converts points back to page units.
	/// </summary>
	private static PointF ConvertToPageUnits(PointF loc, Graphics g)
	{
		PointF scale = ConvertToDeviceUnits(new PointF(1f, 1f), g);
		return new PointF(loc.X / scale.X, loc.Y / scale.Y);
	}
	#endregion

	/// <summary>
	/// Visit TextRun
	/// </summary>
	/// <param name="text">The <see cref="TextRun"/> instance to visit.</param>
	public override void VisitText(TextRun text)
	{
		PointF pos;
		GraphicsPath gp;

		if (0.1f > text.GetFont().GetSizeInPoints())
			return;
		PushState(text);
		pos = new PointF(text.GetOffsetX(), text.GetOffsetY());
		if (Color3.NotEqual(text.GetFillColor(), Color3.Empty))
		{
			IBrush brushSource = new BrushSource(text.GetFillColor());
			using (Brush brush = BrushFactory.Create(brushSource))
			{
				using (Font font = FontFactory.Create(text.GetFont(), _scope))
				{
					_graphics.DrawString(text.GetText(), font, brush, pos, _format);
				}
			}
		}
		if (Color3.NotEqual(text.GetOutlineColor(), Color3.Empty))
		{
			gp = new GraphicsPath();
			using (Font orifont = FontFactory.Create(text.GetFont(), _scope))
			{
				gp.AddString(text.GetText(), orifont.FontFamily, (int)orifont.Style,
					text.GetFont().GetSizeInPoints(), pos, _format);
			}
			Pen2 outline = new Pen2(text.GetOutlineColor());
			using (Pen pen = PenFactory.Create(outline))
			{
				_graphics.DrawPath(pen, gp);
			}
		}
		PopState(text);
	}

	/// <summary>
	/// Visit GroupElement
	/// </summary>
	/// <param name="group">The <see cref="GroupElement"/> instance to visit.</param>
	public override void VisitGroup(GroupElement group)
	{
		PushState(group);
	}

	/// <summary>
	/// Ends the visit of a GroupElement
	/// </summary>
	/// <param name="group">The <see cref="GroupElement"/> instance visited.</param>
	public override void EndVisitGroup(GroupElement group)
	{
		PopState(group);
	}

	/// <summary>
	/// Visit ChildNode
	/// </summary>
	/// <param name="node">The <see cref="ChildNode"/> instance to visit.</param>
	public override void VisitPolygon(ChildNode node)
	{
		PushState(node);
		_draw_visitor.AddFigure(node);
	}

	/// <summary>
	/// Fills and outlines the path of a ChildNode
	/// </summary>
	/// <param name="node">The <see cref="ChildNode"/> instance visited.</param>
	public override void VisitFilledPolygon(ChildNode node)
	{
		_draw_visitor.VisitFilledPolygon(node);
		if (node.GetFill() != null)
		{
			using (Brush brush = BrushFactory.Create(node.GetFill()))
			{
				_graphics.FillPath(brush, _draw_visitor.GetPath());
			}
		}
		if (node.GetStroke() != null)
		{
			using (Pen pen = PenFactory.Create(node.GetStroke()))
			{
				_graphics.DrawPath(pen, _draw_visitor.GetPath());
			}
		}
		PopState(node);
	}

	/// <summary>
	/// Visit PathElement
	/// </summary>
	/// <param name="path">The <see cref="PathElement"/> instance to visit.</param>
	public override void VisitPath(PathElement path)
	{
		_draw_visitor.AddFigure(path);
	}

	/// <summary>
	/// Ends the figure of a PathElement
	/// </summary>
	/// <param name="path">The <see cref="PathElement"/> instance visited.</param>
	public override void VisitPathOutline(PathElement path)
	{
		_draw_visitor.EndFigure(path);
	}

	/// <summary>
	/// Visit PointPath
	/// </summary>
	/// <param name="points">The <see cref="PointPath"/> instance to visit.</param>
	public override void VisitSection(PointPath points)
	{
		_draw_visitor.AddFigure(points);
	}

	/// <summary>
	/// Visit ArcSegment
	/// </summary>
	/// <param name="arc">The <see cref="ArcSegment"/> instance to visit.</param>
	public override void VisitHeader(ArcSegment arc)
	{
		_draw_visitor.AddFigure(arc);
	}

	/// <summary>
	/// Visit PictureElement
	/// </summary>
	/// <param name="picture">The <see cref="PictureElement"/> instance to visit.</param>
	public override void VisitPicture(PictureElement picture)
	{
		try
		{
			DrawPicture(picture);
		}
		catch
		{
			DrawPicture(PictureElement.GetFallback(picture));
		}
	}

	/// <summary>
	/// Scales the image down so that it fits in the specified width and height.
	/// </summary>
	/// <param name="image">The image to resize.</param>
	/// <param name="WidthRatio">The largest width.</param>
	/// <param name="HeightRatio">The largest height.</param>
	/// <returns>The image itself when it fits, otherwise the resized bitmap.</returns>
	private Image ResizeImage(Image image, float WidthRatio, float HeightRatio)
	{
		if (image.Width <= WidthRatio && image.Height <= HeightRatio)
			return image;

		int sourceWidth = image.Width;
		int sourceHeight = image.Height;

		int CanvasWidth = (int)WidthRatio;
		int CanvasHeight = (int)HeightRatio;
		if (CanvasWidth <= 0)
			CanvasWidth = 1;
		if (CanvasHeight <= 0)
			CanvasHeight = 1;

		Bitmap _bitmap = new Bitmap(CanvasWidth, CanvasHeight);
		_bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
		using (Graphics g = Graphics.FromImage(_bitmap))
		{
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.DrawImage(image, new Rectangle(0, 0, CanvasWidth, CanvasHeight), new Rectangle(
				0, 0, sourceWidth, sourceHeight), GraphicsUnit.Pixel);
		}

		return _bitmap;
	}

	/// <summary>
	/// Draws the picture of a PictureElement.
	/// </summary>
	/// <param name="picture">The <see cref="PictureElement"/> instance to draw.</param>
	private void DrawPicture(PictureElement picture)
	{
		Image image = Image.FromStream(new MemoryStream(picture.GetImageBytes()));

		if (image is Metafile)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
				ms.Position = 0;
				image = Image.FromStream(ms);
				if (image.HorizontalResolution > 300)
				{
					image = ResizeImage(image, (int)(image.Width * 0.55), (int)(image.Height * 0.55));
				}
			}
		}

		ImageCrop crop = picture.GetCrop();
		System.Drawing.Imaging.ImageAttributes attr = null;
		if (picture.GetColorKey() != null)
		{
			attr = new System.Drawing.Imaging.ImageAttributes();
			attr.SetColorKey(picture.GetColorKey().GetLow().ToColor(), picture.GetColorKey().GetHigh().ToColor());
		}

		GraphicsUnit units = GraphicsUnit.Pixel;
		RectangleF srcRect = image.GetBounds(ref units);

		RectangleF fr = picture.GetBounds();
		PointF[] destPoints = new PointF[3];
		destPoints[0] = fr.Location;
		destPoints[1] = new PointF(fr.X + fr.Width, fr.Y);
		destPoints[2] = new PointF(fr.X, fr.Y + fr.Height);

		if (!ImageCrop.IsEmpty(crop))
		{
			srcRect = crop.Apply(srcRect);
		}

		_graphics.DrawImage(image, destPoints, srcRect, units, attr);

		if (image != null)
		{
			image.Dispose();
		}
	}

	private Image ResizeImage(Image image, RectangleF dest, RectangleF source, GraphicsUnit units, System.Drawing.Imaging.ImageAttributes attr)
	{
		Bitmap tempImage;

		try
		{
			if (dest.Width <= 0)
			{
				tempImage = new Bitmap(image.Width, image.Height);
			}
			else if (dest.Height <= 0)
			{
				tempImage = new Bitmap(image.Width, image.Height);
			}
			else
			{
				tempImage = new Bitmap((int)dest.Width, (int)dest.Height);
			}
		}
		catch
		{
			tempImage = new Bitmap(image.Width, image.Height);
		}

		using (Graphics tempGraphics = Graphics.FromImage(tempImage))
		{
			PointF[] destPoints = new PointF[3];

			destPoints[0] = dest.Location;
			destPoints[1] = new PointF(dest.X + dest.Width, dest.Y);
			destPoints[2] = new PointF(dest.X, dest.Y + dest.Height);

			tempGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

			tempGraphics.DrawImage(image, destPoints, source, units, attr);
		}

		return tempImage;
	}

	#region Helper methods

	/// <summary>
	/// Pushes the state graphics.
	/// </summary>
	/// <param name="r">The <see cref="FrameElement"/> instance.</param>
	private void PushState(FrameElement r)
	{
		_graphicsState.Push(_graphics.Save());

		if (ElementChecks.HasTransform(r))
		{
			_graphicsTransform.Push(_graphics.Transform.Clone());

			using (Matrix matrix = MatrixFactory.CreateMatrix(r.GetTransform()))
			{
				if (!_drawingPosition.IsEmpty && _graphics.Transform.IsIdentity)
					_graphics.TranslateTransform(_drawingPosition.X, _drawingPosition.Y, MatrixOrder.Prepend);

				_graphics.MultiplyTransform(matrix, MatrixOrder.Prepend);
			}
		}

		if (ElementChecks.HasClip(r))
		{
			_graph_clips.Push(_graphics.Clip.Clone());

			((Drawable)r.GetClip()).Accept(_draw_visitor);
			_graphics.SetClip(_draw_visitor.GetPath(), CombineMode.Intersect);
		}
	}

	/// <summary>
	/// Pops the state graphics.
	/// </summary>
	/// <param name="r">The <see cref="FrameElement"/> instance.</param>
	private void PopState(FrameElement r)
	{
		if (ElementChecks.HasClip(r))
			_graphics.Clip = (Region)_graph_clips.Pop();
		if (ElementChecks.HasTransform(r))
			_graphics.Transform = (Matrix)_graphicsTransform.Pop();
		_graphics.Restore((GraphicsState)_graphicsState.Pop());
	}
	#endregion

	#region ctor/dtor
	/// <summary>
	/// Initializes static members of the <see cref="GraphicsRenderer"/> class.
	/// </summary>
	static GraphicsRenderer()
	{
		_format = new StringFormat(StringFormat.GenericTypographic);
		_format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
	}
	#endregion
}
