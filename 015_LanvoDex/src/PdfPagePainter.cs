using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Paper.Base;

/// <summary>
/// <para>Renders page elements to a specified surface using Windows GDI+.</para>
/// </summary>
internal class PdfPagePainter : Dispatcher
{
	private static readonly StringFormat typographicFormat;
	private readonly IWarningReporter warningReporter;
	private Graphics graphics;
	private PrivateFontLoader fontLoader;
	internal bool IsRendering;
	internal bool IsCapturing;

	static PdfPagePainter() 
	{
		typographicFormat = new StringFormat(StringFormat.GenericTypographic);
		typographicFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
	}
		

	/// <summary>
	/// Initializes a new instance of the <see cref="T:PdfPagePainter"/> class.
	/// </summary>
	public PdfPagePainter() : this(null)
	{
	}

	private readonly Stack clipStates = new Stack();
	private readonly Stack transformStates = new Stack();
	internal readonly PathBuilder3 pathBuilder = new PathBuilder3();

	/// <summary>
	/// Initializes a new instance of the <see cref="T:PdfPagePainter"/> class.
	/// </summary>
	/// <param name="newLogger">The recorder of warnings.</param>
	public PdfPagePainter(IWarningReporter newLogger)
	{
		warningReporter = newLogger ?? DefaultOptions.WarningReporter;
	}


	/// <summary>
	/// Renders the specified document.
	/// </summary>
	/// <param name="document">The document which is being rendered.</param>
	/// <param name="target">Rendering target.</param>
	public void PaintWithPageScale(PathElement2 document, Graphics target)
	{
		if (document == null) throw new ArgumentNullException("document");
		if(target == null) throw new ArgumentNullException("target");

		GraphicsUnit srcUnits = target.PageUnit;
		target.PageUnit = GraphicsUnit.Point;
		float scale = target.PageScale;
		target.PageScale = 1f;
		this.graphics = target;
		fontLoader = new PrivateFontLoader();
		using (PrivateFontLoader loader = fontLoader)
			document.Accept(this);
		target.PageScale = scale;
		target.PageUnit = srcUnits;
	}

	/// <summary>
	/// Renders the specified document with the specified scaling factor.
	/// </summary>
	/// <param name="document">The document which is being rendered.</param>
	/// <param name="defaultSize">Default size of the page.</param>
	/// <param name="target">Rendering target.</param>
	/// <param name="dpiX">Horizontal dots per inch.</param>
	/// <param name="dpiY">Vertical dots per inch.</param>
	/// <param name="scale">Scaling factor.</param>
	/// <returns>Returns <paramref name="defaultSize"/> converted back from device coordinates and multiplied by <paramref name="scale"/>.</returns>
	public SizeF MeasureScaled(PathElement2 document, SizeF defaultSize, Graphics target, 
		float dpiX, float dpiY, float scale)
	{
		if (document == null) throw new ArgumentNullException("document");
		if (target == null) throw new ArgumentNullException("target");
		if (scale <= 0) throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 1));

		Matrix matrix = GetRenderTransform(target, dpiX, dpiY);
		matrix.Scale(scale, scale, MatrixOrder.Prepend);
		Matrix saveMatrix = target.Transform;
		target.Transform = matrix;
		this.PaintWithPageScale(document, target);
		target.Transform = saveMatrix;
		PointF size = InvTransfromPoint(defaultSize.ToPointF(), target);
		return new SizeF(size.X * scale, size.Y * scale);
	}


	/// <summary>
	/// Renders the specified document to fit in specified bounds.
	/// </summary>
	/// <param name="document">The document which is being rendered.</param>
	/// <param name="defaultSize">Default size of the page.</param>
	/// <param name="target">Rendering target.</param>
	/// <param name="dpiX">Horizontal dots per inch.</param>
	/// <param name="dpiY">Vertical dots per inch.</param>
	/// <param name="maxWidth">Maximum width of the result in device independent points.</param>
	/// <param name="maxHeight">Maximum height of the result in device independent points.</param>
	/// <returns>Returns scaling factor that was applied to document rendering.</returns>
	public float FitScale(PathElement2 document, SizeF defaultSize, Graphics target, 
		float dpiX, float dpiY, float maxWidth, float maxHeight)
	{
		if (document == null) throw new ArgumentNullException("document");
		if (target == null) throw new ArgumentNullException("target");
		if (maxWidth <= 0) throw new ArgumentOutOfRangeException("maxWidth");
		if (maxHeight <= 0) throw new ArgumentOutOfRangeException("maxHeight");
		
		Matrix matrix = GetRenderTransform(target, dpiX, dpiY);
		PointF size = TransformPoint(new PointF(maxWidth, maxHeight), target);
		float scaleX = size.X / defaultSize.Width;
		float scaleY = size.Y / defaultSize.Height;
		float scale = Math.Min(scaleX, scaleY);
		matrix.Scale(scale, scale, MatrixOrder.Prepend);
		Matrix saveMatrix = target.Transform;
		target.Transform = matrix;
		this.PaintWithPageScale(document, target);
		target.Transform = saveMatrix;
		return scale;
	}

	/// <summary>
	/// Gets the render transform.
	/// </summary>
	/// <param name="target">The target.</param>
	/// <param name="dpiX">Horizontal dots per inch.</param>
	/// <param name="dpiY">Vertical dots per inch.</param>
	/// <returns></returns>
	private static Matrix GetRenderTransform(Graphics target, float dpiX, float dpiY)
	{
		Matrix originalMatrix = target.Transform;
		PointF origin = TransformPoint(new PointF(originalMatrix.OffsetX, originalMatrix.OffsetY), target);
		float[] elements = originalMatrix.Elements;
		Matrix matrix = new Matrix(elements[0], elements[1], elements[2], elements[3], origin.X, origin.Y);
		PointF offset = TransformPoint(new PointF(dpiX, dpiY), target);
		matrix.Translate(offset.X, offset.Y, MatrixOrder.Prepend);
		return matrix;
	}

	/// <summary>
	/// Transforms the point.
	/// </summary>
	/// <param name="point">The point.</param>
	/// <param name="dev">Rendering target.</param>
	/// <returns></returns>
	/// <exception cref="T:InvalidOperationException">Invalid 'Graphics.PageUnit' value.</exception>
	private static PointF TransformPoint(PointF point, Graphics dev)
	{
		switch (dev.PageUnit)
		{
			case GraphicsUnit.World:
			case GraphicsUnit.Point:
				break;
			case GraphicsUnit.Display:
				if (dev.DpiX >= 300 && dev.DpiY >= 300)
				{
					point.X = (float)UnitConverter.ScaleToPoints(point.X, 100);
					point.Y = (float)UnitConverter.ScaleToPoints(point.Y, 100);
				}
				else
				{
					point.X = (float)UnitConverter.ScaleToPoints(point.X, dev.DpiX);
					point.Y = (float)UnitConverter.ScaleToPoints(point.Y, dev.DpiY);
				}
				break;
			case GraphicsUnit.Pixel:
				point.X = (float)UnitConverter.ScaleToPoints(point.X, dev.DpiX);
				point.Y = (float)UnitConverter.ScaleToPoints(point.Y, dev.DpiY);
				break;
			case GraphicsUnit.Inch:
				point.X = (float)UnitConverter.InchesToPoints(point.X);
				point.Y = (float)UnitConverter.InchesToPoints(point.Y);
				break;
			case GraphicsUnit.Document:
				point.X = (float)UnitConverter.ScaleToPoints(point.X, 300);
				point.Y = (float)UnitConverter.ScaleToPoints(point.Y, 300);
				break;
			case GraphicsUnit.Millimeter:
				point.X = (float)UnitConverter.CentimetersToPoints(point.X);
				point.Y = (float)UnitConverter.CentimetersToPoints(point.Y);
				break;
			default:
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
		return new PointF(point.X * dev.PageScale, point.Y * dev.PageScale);
	}

	/// <summary>
	/// Transforms the point back to inverse transformed point.
	/// </summary>
	/// <param name="point">The point.</param>
	/// <param name="dev">Rendering target.</param>
	/// <returns>PointF. Returns inverse transformed back transformed point.</returns>
	private static PointF InvTransfromPoint(PointF point, Graphics dev)
	{
		PointF a = TransformPoint(new PointF(1, 1), dev);
		return new PointF(point.X / a.X, point.Y / a.Y);
	}


	/// <summary>
	/// Renders a text element.
	/// </summary>
	/// <param name="text">The text element.</param>
	/// <inheritdoc/>
	public override void Visit(TextElement5 text)
	{
		if (text.Page().FontSize() < 0.1f)
			return;

		PushTextClip(text);
		PointF origin = GetOrignPoint(text);
		if (text.Page().IsItalic)
		{
			using (Matrix matrix = TransformHelper.ToSystemMatrix(text.CreateItalicTransform()))
				graphics.MultiplyTransform(matrix, MatrixOrder.Prepend);
		}
		if (text.FillColor() != ArgbColor.ArgbZero)
		{
			SolidPaintBrush intermediaryBrush = new SolidPaintBrush(text.FillColor());
			using (Brush brush = BrushFactory.CreateBrush(intermediaryBrush))
			using (Font gdiFont = FontRegistry2.GetFont(text.Page(), fontLoader))
				graphics.DrawString(text.GetVisualText(), gdiFont, brush, origin, typographicFormat);
		}
		if (text.BorderColor() != ArgbColor.ArgbZero)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				using (Font hd = FontRegistry2.GetFont(text.Page(), fontLoader))
					path.AddString(text.Text(), hd.FontFamily, (int) hd.Style, text.Page().FontSize(), origin, typographicFormat);
				PenSettings outline = new PenSettings(text.BorderColor());
				using (Pen pen = PenSettings.ToPen(outline))
					graphics.DrawPath(pen, path);
			}
		}
		PopTextClip(text);
#if LANVODEX_FONT_TEXT_STATE // the font's text-state restore is held by no folder (ScaledFont has no TextState; 024's other rendering names it too); nothing in Visit changes the font's state
		text.Page().TextState().Restore();
#endif
	}

	/// <summary>
	/// Gets the origin position of the text.
	/// </summary>
	/// <param name="text">The text element.</param>
	/// <returns>PointF. Returns the origin position.</returns>
	private PointF GetOrignPoint(TextElement5 text)
	{
		PointF point = new PointF(text.Left(), text.Top());
		if (text.Page().FontName == LanvoDex.Actions.PdfNamedAction.b("", 12))
			point.Y = -(text.Page().FontSize() + text.Page().Descent * 2f - text.Page().Ascent);
		return point;
	}

	/// <inheritdoc />
	public override void Visit(ChartSeriesElement series)
	{
		PushClip(series);
	}

	/// <inheritdoc />
	public override void Process(ChartSeriesElement series)
	{
		PopClip(series);
	}

	/// <inheritdoc />
	public override void Visit(PathGeometry2 path)
	{
		PushClip(path);
		pathBuilder.Visit(path);
	}

	/// <inheritdoc />
	public override void Process(PathGeometry2 path)
	{
		pathBuilder.Process(path);
		GraphicsPath graphicsPath = pathBuilder.Path;
		try
		{
			if (path.Style() != null)
			{
				using (Brush fillBrush = BrushFactory.CreateBrush(path.Style()))
				{
					graphics.FillPath(fillBrush, graphicsPath);
				}
			}
			if (path.Matrix() != null)
			{
				using (Pen strokePen = PenSettings.ToPen(path.Matrix()))
				{
					graphics.DrawPath(strokePen, graphicsPath);
				}
			}
		}
		finally
		{
			graphicsPath.Dispose();
		}
		PopClip(path);
	}

	/// <inheritdoc />
	public override void Visit(PathBuilder4 figure)
	{
		pathBuilder.Visit(figure);
	}

	/// <inheritdoc />
	public override void Process(PathBuilder4 figure)
	{
		pathBuilder.Process(figure);
	}

	/// <inheritdoc />
	public override void Visit(ObjectList curve)
	{
		pathBuilder.Visit(curve);
	}

	/// <inheritdoc />
	public override void Visit(ArcPathBuilder arc)
	{
		pathBuilder.Visit(arc);
	}

	/// <inheritdoc />
	public override void Visit(PointListElement polyline)
	{
		pathBuilder.Visit(polyline);
	}

	/// <inheritdoc />
	public override void Visit(QuadrilateralShape rectangle)
	{
		pathBuilder.Visit(rectangle);
	}

	/// <inheritdoc />
	public override void Visit(PsLine line)
	{
		if (line == null || line.Pen == null)
			return;
		using (Pen pen = PenSettings.ToPen(line.Pen))
		{
			graphics.DrawLine(pen, line.Start, line.End);
		}
	}

	/// <inheritdoc />
	public override void Visit(EmbeddedImage image)
	{
		try
		{
			DrawImage(image);
		}
		catch
		{
			DrawImage(EmbeddedImage.Clone(image));
		}
	}

	private void DrawImage(EmbeddedImage image)
	{
		ImageSetup.Prepare(image, image.GetChildren());
		Image gdiDrawable = Image.FromStream(new MemoryStream(image.GetData()));
		try
		{
			RectangleInsets insets = image.GetOwner();
			ImageAttributes gdiImageAttributes = null;
			if (image.GetAction() != null)
			{
				gdiImageAttributes = new ImageAttributes();
				gdiImageAttributes.SetColorKey(image.GetAction().Low().ToColor(), image.GetAction().High().ToColor());
			}

			GraphicsUnit unit = GraphicsUnit.Pixel;
			RectangleF srcRect = gdiDrawable.GetBounds(ref unit);
			RectangleF bounds = image.GetBounds();
			PointF[] parallelogram = new PointF[]
			{
				bounds.Location,
				new PointF(bounds.X + bounds.Width, bounds.Y),
				new PointF(bounds.X, bounds.Y + bounds.Height)
			};
			if (!RectangleInsets.IsNullOrEmpty(insets))
				srcRect = insets.ApplyToRectF(srcRect);
			graphics.DrawImage(gdiDrawable, parallelogram, srcRect, unit, gdiImageAttributes);
		}
		finally
		{
			gdiDrawable.Dispose();
		}
	}

	private void PushClip(IProviderFactory element)
	{
		PushClip(element, EmptyChecks.IsZeroSize(element), EmptyChecks.HasContent(element));
	}

	private void PushTextClip(TextElement5 text)
	{
		PushClip(text, true, EmptyChecks.HasContent(text));
	}

	private void PopTextClip(TextElement5 text)
	{
		PopClip(true, EmptyChecks.HasContent(text));
	}

	private void PushClip(IProviderFactory structure, bool needsTransform, bool needsClip)
	{
		if (needsTransform)
		{
			transformStates.Push(graphics.Transform.Clone());
			TransformMatrix effect = structure.Effect() == null ? new TransformMatrix() : structure.Effect();
			using (Matrix transform = TransformHelper.ToSystemMatrix(effect))
			{
				graphics.MultiplyTransform(transform, MatrixOrder.Prepend);
			}
		}
		if (!needsClip)
			return;

		clipStates.Push(graphics.Clip.Clone());
		if (IsCapturing)
		{
			ClipToPath(structure.ClipPath());
			return;
		}
		structure.ClipPath().Accept(pathBuilder);
		using (GraphicsPath path = pathBuilder.Path)
		{
			graphics.SetClip(path, CombineMode.Intersect);
		}
	}

	private void ClipToPath(PathGeometry2 geometry)
	{
		GraphicsPath path = new GraphicsPath();
		foreach (PathBuilder4 figure in geometry.Items())
		{
			foreach (PathElement2 subMark in figure.Items())
			{
				if (subMark is PointListElement)
				{
					ArrayList points = ((PointListElement)subMark).Points;
					PointF[] pointf = new PointF[points.Count + 1];
					pointf[0] = figure.StartPoint;
					for (int i = 0; i < points.Count; i++)
						pointf[i + 1] = (PointF)points[i];
					path.AddLines(pointf);
				}
				else if (subMark is ArcPathBuilder)
				{
					PointQuad[] segments = ((ArcPathBuilder)subMark).ToBezierSegments();
					PointF[] beziers = new PointF[segments.Length * 3 + 1];
					beziers[0] = figure.StartPoint;
					for (int i = 0; i < segments.Length; i++)
					{
						PointQuad segment = segments[i];
						beziers[i * 3 + 1] = segment.TopRight;
						beziers[i * 3 + 2] = segment.BottomLeft;
						beziers[i * 3 + 3] = segment.BottomRight;
					}
					path.AddBeziers(beziers);
				}
				else if (subMark is ObjectList)
				{
					ObjectList curve = (ObjectList)subMark;
					PointF[] vert = new PointF[curve.GetItems().Count * 3 + 1];
					vert[0] = figure.StartPoint;
					for (int j = 0; j < curve.GetItems().Count; j++)
					{
						PointQuad point = (PointQuad)curve.GetItems()[j];
						vert[j * 3 + 1] = point.TopRight;
						vert[j * 3 + 2] = point.BottomLeft;
						vert[j * 3 + 3] = point.BottomRight;
					}
					path.AddBeziers(vert);
				}
			}
			if (figure.IsClosed)
				path.CloseFigure();
		}
		graphics.SetClip(path, CombineMode.Intersect);
	}

	private void PopClip(IProviderFactory element)
	{
		PopClip(EmptyChecks.IsZeroSize(element), EmptyChecks.HasContent(element));
	}

	private void PopClip(bool needsTransformRestore, bool needsClipRestore)
	{
		if (needsClipRestore)
			graphics.Clip = (Region)clipStates.Pop();
		if (needsTransformRestore)
			graphics.Transform = (Matrix)transformStates.Pop();
	}

	#region ILogger-like Methods
	private void NotImplemented(WarningTypeCore warningType, string details, string issueDesc)
	{
		warningReporter.Warn(warningType, WarningSourceCore.Image, details, issueDesc);
	}
	#endregion
}
