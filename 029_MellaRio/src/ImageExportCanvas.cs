/*
 * Turns drawn text into text records and writes the collected render context to an image stream
 * when Export is called. DrawString works out alignment offsets and hands each string to
 * DrawTextItem, which builds a record from the current transform, font, colour and baseline
 * position and adds it to m_emfBuilder. GetGraphics resets the drawing state and applies a 0.75
 * scale to the render context before returning it. Export wraps that context in a CanvasTarget
 * sized in points and saves it either as a metafile or as a bitmap in the configured format to
 * m_output.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;


internal class ImageExportCanvas : ExportCanvasBase {
	public ImageExportCanvas(int width, int height, ImageFormat imageFormat, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting, Stream output, ElementBase textPickingRenderData )
		: base(width, height, imageFormat, converterSetting, output, textPickingRenderData)
	{				
	}

	public override Bitmap GetImage()
	{
		return null;
	}
	
	public override void DrawImage(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit)
	{
		return;
	}
	
	public override void FillRegion(Brush brush, Region region)
	{
		throw new NotSupportedException();
	}
	
	protected override void CombineClip(Region region, CombineMode combine)
	{
		return;
	}
	protected override void DrawString(string text, Font font, Brush brush, float x, float y, float width, float height, StringFormat strFormat)
	{
		SizeF textSize;
		float totalWidth, totalHeight;
		float textOffsetX, textOffsetY;

		if( brush == null ) {
			throw new ArgumentNullException( "brush" );
		}
		if( font == null ) {
			throw new ArgumentNullException( "font" );
		}
		// With no format, or with top line alignment, the text is drawn at its origin and is never
		// measured.
		if( strFormat == null || strFormat.LineAlignment == StringAlignment.Near ) {
			DrawTextItem( text, font, brush, x, y );
			return;
		}

		textSize = MeasureStringInternal(text, font, new SizeF(width, height));

		totalWidth = width;
		totalHeight = height;
		// An unbounded width means there is no layout box, so both totals become 0. Center and Far
		// offsets then come out negative, and the positive-only checks below ignore them.
		if( float.IsPositiveInfinity(width) ) {
			totalWidth = totalHeight = 0.0f;
		}

		if( (strFormat.FormatFlags & StringFormatFlags.DirectionVertical) != 0 ) {
			throw new ArgumentNullException( "strFormat" );
		}

		// For a 100-wide box and 40-wide text, Center gives (100 - 40) / 2 = 30 and Far gives 60.
		if( strFormat.Alignment == StringAlignment.Center ) {
			textOffsetX = (totalWidth - textSize.Width) / 2;
		} else if( strFormat.Alignment == StringAlignment.Far ) {
			textOffsetX = totalWidth - textSize.Width;
		} else {
			textOffsetX = 0.0f;
		}

		if( strFormat.LineAlignment == StringAlignment.Center ) {
			textOffsetY = (totalHeight - textSize.Height) / 2;
		} else if( strFormat.LineAlignment == StringAlignment.Far ) {
			textOffsetY = totalHeight - textSize.Height;
		} else {
			textOffsetY = 0.0f;
		}
		// Only positive offsets are applied, so text wider or taller than its box stays at the box
		// origin instead of shifting left or up.
		if( textOffsetX > 0 )
			x = x + textOffsetX;
		if( textOffsetY > 0 )
			y = y + textOffsetY;

		DrawTextItem( text, font, brush, x, y );
	}
	
	/// <summary>
	/// Returns the size in points multiplied by s_Point. Pixel and display sizes are first
	/// converted using the horizontal DPI, and any other unit throws.
	/// </summary>
	private float GetFontSize( Font font )
	{
		float fontSize;
		if( font.Unit == GraphicsUnit.Point ) {
			fontSize = (float)font.Size;
		} else if( font.Unit == GraphicsUnit.Pixel || font.Unit == GraphicsUnit.Display ) {
			fontSize = (float)NumericHelper2.PixelToPoint(font.Size, GetDpiX());
		} else {
			throw new NotSupportedException();
		}

		return fontSize * s_Point;
	}

	protected override void DrawImageInternal(float x, float y, float width, float height, Image image)
	{
		//we do nothing here
	}
	
	
	private void DrawTextItem(string text, Font font, Brush brush, float x, float y)
	{
		TextElement2 emf;
		emf = new TextElement2();
		emf.Set(ExportCanvasBase.ToTransformMatrix(m_drawingState.GetMatrix().Clone()));
		emf.Set(text);
		emf.Set(((FontFactory)ServiceLocator.GetFontFactory()).CreateFont(font.Name, GetFontSize(font), font.Style));

		// Only solid brushes keep their colour; any other brush type falls back to black.
		if( brush is SolidBrush ) {
			emf.Set(ColorConverter.FromColor(((SolidBrush)brush).Color));
		} else {
			emf.Set(ColorConverter.FromColor(Color.Black));
		}
		// Adding the font's ascent moves y from the top of the text to its baseline, and both
		// coordinates then go through ConvertUnits.
		emf.Set(new PointF(ConvertUnits(x), ConvertUnits(y + emf.GetFont().GetAscent())));

		m_emfBuilder.AddRecord(emf);
	}

	internal override float Convert(float value, float dpi)
	{
		return value;
	}

	internal override float Convert(float value)
	{
		return ConvertUnits(value, GetDpiX());
	}

	private void DrawPathInternal(Pen pen, Brush brush, GraphicsPath path)
	{
		return;
	}

	public override ShapeGroup GetGraphics()
	{
		if (m_drawingState != null)
			m_drawingState.Reset();

		// A missing transform is created as a uniform 0.75 scale. An existing one is scaled by
		// 0.75 in place, so each further call shrinks it again, for example 0.75 then 0.5625.
		if (m_renderContext.GetTransform() == null)
			m_renderContext.SetTransform(new TransformMatrix(3.0f/4.0f, 0, 0, 3.0f/4.0f, 0, 0));
		else
			m_renderContext.GetTransform().Scale(0.75f, 0.75f);
		
		return m_renderContext;
	}
	
	public override void Export()
	{
		// The stored size is in pixels, and the target is sized in points using the horizontal and
		// vertical DPI separately.
		float width = (float)NumericHelper2.PixelToPoint(m_width, GetDpiX());
		float height = (float)NumericHelper2.PixelToPoint(m_height, GetDpiY());

		CanvasTarget picture = new CanvasTarget(new SizeF(width, height), 0);
		picture.Add(m_renderContext);
		
		GraphicsUnit pageunit = GraphicsUnit.Pixel;

		// Only EMF goes through SaveMetafile; every other ImageFormat is rasterized to an m_width
		// by m_height bitmap.
		if (m_imageFormat.Equals(ImageFormat.Emf))
			SaveMetafile(picture, pageunit);
		else
			SaveBitmap(picture, pageunit);
	}

	private void SaveBitmap(CanvasTarget picture, GraphicsUnit pageunit)
	{
		Bitmap bitmap = null;
		System.Drawing.Graphics graphics = null;
		try{
			bitmap = new Bitmap(m_width, m_height);
			graphics = Graphics.FromImage(bitmap);
			graphics.PageUnit = pageunit;
			ChartPainter2 renderer = new ChartPainter2();
			renderer.Render(picture, graphics);

			// The bitmap is saved only after rendering finishes, using the same format that chose
			// this path.
			bitmap.Save(m_output, m_imageFormat);
		}finally{
			// The Graphics is disposed before the bitmap it draws on.
			if (graphics != null)
				graphics.Dispose();
			if(bitmap != null)
				bitmap.Dispose();
		}
	}

	private void SaveMetafile(CanvasTarget picture, GraphicsUnit pageunit)
	{
		Bitmap bitmap = null;
		System.Drawing.Graphics graphics = null;
		IntPtr hdc = IntPtr.Zero;
		Metafile metafile = null;
		Graphics graphics2 = null;
		try
		{
			// The 1x1 bitmap at convertdpi exists only to supply the reference device context the
			// Metafile constructor needs. The frame rectangle is given in pixels.
			bitmap = new Bitmap(1, 1);
			bitmap.SetResolution(convertdpi,convertdpi);
			graphics = Graphics.FromImage(bitmap);
			hdc = graphics.GetHdc();
			metafile = new Metafile(m_output, hdc, new RectangleF(0, 0, m_width, m_height), MetafileFrameUnit.Pixel, MetafileExporter.DefaultEmfType);

			graphics2 = Graphics.FromImage(metafile);
			graphics2.PageUnit = pageunit;
			ChartPainter2 renderer = new ChartPainter2();
			renderer.Render(picture, graphics2);
		}
		finally
		{
			if (metafile != null)
				metafile.Dispose();
			if (graphics2 != null)
				graphics2.Dispose();
			// The HDC must be released back to the Graphics it came from before that Graphics is
			// disposed.
			if (hdc != IntPtr.Zero)
				graphics.ReleaseHdc(hdc);
			if (graphics != null)
				graphics.Dispose();
			if (bitmap != null)
				bitmap.Dispose();
		}
	}
}
