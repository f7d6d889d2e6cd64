/*
 * Records drawn text as positioned, colored text elements in the shared recordedContent list, and
 * later paints the pathRoot shape group onto either an EMF metafile or a bitmap written to
 * outputStream. DrawStringCore shifts the text origin for center or far alignment, then AddText
 * builds an element from the current transform, a point-sized font and the brush color.
 * GetTransform renders the parent surface and applies a 0.75 scale to pathRoot. Prepare puts
 * pathRoot on a canvas sized in points and chooses metafile or bitmap output from imageFormat.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal class EmfPageConverter : EmfGraphicsBase
{
	public EmfPageConverter(int width, int height, ImageFormat format, ConverterSetting settings, Stream stream, IObjectReference owner)
		: base(width, height, format, settings, stream, owner)
	{
	}

	public override Bitmap CreateBitmap()
	{
		return null;
	}

	public override void DrawImage(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit)
	{
	}

	public override void FillRegion(Brush brush, Region region)
	{
		throw new NotSupportedException();
	}

	protected override void SetClipCore(Region region, CombineMode combineMode)
	{
	}

	protected override void DrawStringCore(string text, Font font, Brush brush, float x, float y, float width, float height, StringFormat format)
	{
		int num = 10;
		if (brush == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		if (font == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		// With Near line alignment the text stays at (x, y) with no measuring; otherwise the
		// measured size decides how far to shift the origin inside the layout box.
		if (format != null && format.LineAlignment != StringAlignment.Near)
		{
			SizeF sizeF = this.MeasureString(text, font, new SizeF(width, height));
			float layoutWidth = width;
			float layoutHeight = height;
			// An infinite width means an unbounded box, so both layout sizes become zero; the
			// offsets then come out negative and the checks below ignore them.
			if (float.IsPositiveInfinity(width))
			{
				layoutWidth = layoutHeight = 0f;
			}
			bool vertical = (format.FormatFlags & StringFormatFlags.DirectionVertical) != 0;
			if (vertical)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", num));
			}
			float offsetX = 0f;
			float offsetY = 0f;
			// Example: layout height 20 and measured height 12 give offsetY 4 for Center and 8 for
			// Far; the same formulas apply horizontally.
			if (format.LineAlignment == StringAlignment.Center)
			{
				offsetY = (layoutHeight - sizeF.Height) / 2f;
			}
			else if (format.LineAlignment == StringAlignment.Far)
			{
				offsetY = layoutHeight - sizeF.Height;
			}
			if (format.Alignment == StringAlignment.Center)
			{
				offsetX = (layoutWidth - sizeF.Width) / 2f;
			}
			else if (format.Alignment == StringAlignment.Far)
			{
				offsetX = layoutWidth - sizeF.Width;
			}
			// Only positive offsets are applied, so text larger than its box keeps its given start
			// instead of moving left or up.
			if (offsetX > 0f)
			{
				x += offsetX;
			}
			if (offsetY > 0f)
			{
				y += offsetY;
			}
		}
		this.AddText(text, font, brush, x, y);
	}

	private float GetFontSizeInPoints(Font font)
	{
		float size;
		// Point sizes pass through, Display and Pixel sizes are converted with the page scale, and
		// any other unit throws; the result is then multiplied by resolutionScale.
		switch (font.Unit)
		{
		case GraphicsUnit.Point:
			size = font.Size;
			break;
		case GraphicsUnit.Display:
		case GraphicsUnit.Pixel:
			size = (float)UnitConverter2.PixelsToPoints(font.Size, this.PageScale());
			break;
		default:
			throw new NotSupportedException();
		}
		return size * resolutionScale;
	}

	protected override void DrawImageCore(float x, float y, float width, float height, Image image)
	{
	}

	private void AddText(string text, Font font, Brush brush, float x, float y)
	{
		TextElement2 element = new TextElement2();
		element.Set(EmfGraphicsBase.ToTransformMatrix(transformState.Transform().Clone()));
		element.Set(text);
		element.Set(ServiceLocator.GetFontFactory().CreateFont(font.Name, this.GetFontSizeInPoints(font), font.Style));
		// Only a SolidBrush supplies a color; every other brush type records black text.
		if (brush is SolidBrush)
		{
			element.Set(ColorConverter.FromColor(((SolidBrush)brush).Color));
		}
		else
		{
			element.Set(ColorConverter.FromColor(Color.Black));
		}
		// Adding the font ascent moves the stored point from the top of the text box, which
		// callers pass, down to the baseline.
		element.Set(new PointF(this.ConvertUnit(x), this.ConvertUnit(y + element.GetFont().GetAscent())));
		recordedContent.Add(element);
	}

	/// <summary>
	/// The resolution argument is ignored, so this overload and the one-argument overload return
	/// coordinates unchanged.
	/// </summary>
	internal override float ConvertUnit(float value, float resolution)
	{
		return value;
	}

	internal override float ConvertUnit(float value)
	{
		return this.ConvertUnit(value, this.PageScale());
	}

	public override ShapeGroup GetTransform()
	{
		// The parent surface is rendered before the root group's transform is read or changed.
		if (parentSurface != null)
		{
			parentSurface.Render();
		}
		// An existing transform is scaled by 0.75 on both axes; without one, a pure 0.75 scale
		// matrix is set.
		if (!TransformMatrix.AreEqual(pathRoot.GetTransform(), null))
		{
			pathRoot.GetTransform().Scale(0.75f, 0.75f);
		}
		else
		{
			pathRoot.SetTransform(new TransformMatrix(0.75f, 0f, 0f, 0.75f, 0f, 0f));
		}
		return pathRoot;
	}

	public override void Prepare()
	{
		// The canvas is sized in points, converted from the pixel width and height.
		float num = (float)UnitConverter2.PixelsToPoints(pixelWidth, this.PageScale());
		float y = (float)UnitConverter2.PixelsToPoints(pixelHeight, this.DpiX());
		CanvasTarget canvas = new CanvasTarget(new SizeF(num, y), 0);
		canvas.Add(pathRoot);
		GraphicsUnit pageUnit = GraphicsUnit.Pixel;
		// Only ImageFormat.Emf produces a metafile; any other format is rasterized and saved in
		// that format.
		if (imageFormat.Equals(ImageFormat.Emf))
		{
			this.RenderMetafile(canvas, pageUnit);
		}
		else
		{
			this.RenderBitmap(canvas, pageUnit);
		}
	}

	private void RenderBitmap(CanvasTarget canvas, GraphicsUnit pageUnit)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		try
		{
			// The bitmap has the full pixel size and is saved to outputStream only if rendering
			// finishes without throwing.
			bitmap = new Bitmap(pixelWidth, pixelHeight);
			graphics = Graphics.FromImage(bitmap);
			graphics.PageUnit = pageUnit;
			ChartPainter2 painter = new ChartPainter2();
			painter.Render(canvas, graphics);
			bitmap.Save(outputStream, imageFormat);
		}
		finally
		{
			if (graphics != null)
			{
				graphics.Dispose();
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
		}
	}

	private void RenderMetafile(CanvasTarget canvas, GraphicsUnit pageUnit)
	{
		Bitmap bitmap = null;
		Graphics graphics = null;
		IntPtr intPtr = IntPtr.Zero;
		Metafile metafile = null;
		Graphics graphics2 = null;
		try
		{
			// The 1×1 bitmap at dpiX exists only to supply a reference device context; the
			// metafile records into outputStream with a frame of the full pixel size.
			bitmap = new Bitmap(1, 1);
			bitmap.SetResolution(dpiX, dpiX);
			graphics = Graphics.FromImage(bitmap);
			intPtr = graphics.GetHdc();
			metafile = new Metafile(outputStream, intPtr, new RectangleF(0f, 0f, (float)pixelWidth, (float)pixelHeight), MetafileFrameUnit.Pixel, EmfExporter.MetafileType);
			graphics2 = Graphics.FromImage(metafile);
			graphics2.PageUnit = pageUnit;
			ChartPainter2 painter = new ChartPainter2();
			painter.Render(canvas, graphics2);
		}
		finally
		{
			// The metafile and its graphics are disposed first, and the HDC is released before the
			// graphics object that issued it is disposed.
			if (metafile != null)
			{
				metafile.Dispose();
			}
			if (graphics2 != null)
			{
				graphics2.Dispose();
			}
			if (intPtr != IntPtr.Zero)
			{
				graphics.ReleaseHdc(intPtr);
			}
			if (graphics != null)
			{
				graphics.Dispose();
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
		}
	}
}
