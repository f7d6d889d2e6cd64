/*
 * Turns pens, paints and images into PDF content-stream operators, sent through
 * _renderer.StreamWriter or _contentWriter. WriteStrokeState sets colour or paint, width, cap,
 * join, miter limit and dash pattern, with the helper methods mapping pen settings to PDF numbers.
 * The bitmap and byte overloads wrap their input as an ImageBase and pass it to WriteImage or
 * WriteImageWithId, which place it with a matrix between save and restore state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal partial class GraphicsRenderer
{
	#region Fields

	/// <summary>
	/// Dash lengths are in units of pen width and shared by every call, which is why GetDashPattern
	/// clones them before scaling; the empty array is the PDF form of a solid line.
	/// </summary>
	private static readonly float[] DashStyleSolid = new float [0];
	private static readonly float[] DashStyleDash = new float [] { 3, 1 };
	private static readonly float[] DashStyleDot = new float [] { 1, 1 };
	private static readonly float[] DashStyleDashDot = new float [] { 3, 1, 1, 1 };
	private static readonly float[] DashStyleDashDotDot = new float [] { 3, 1, 1, 1, 1, 1 };

	private readonly PdfPageContext _renderer;
	private readonly PdfResourceMapper _resourceMapper;

	#endregion

	#region Ctors

	private GraphicsRenderer() { }

	internal GraphicsRenderer(
		PdfPageContext renderer,
		PdfResourceMapper resourceMapper, 
		ContentWriter2 contentWriter)
	{
		_renderer = renderer;
		_resourceMapper = resourceMapper;
		_contentWriter = contentWriter;
	}

	#endregion

	#region Methods

	#region Public Methods

	internal void WriteStroke (GraphicsPen pen)
	{
		WriteStrokeState (pen, false);
	}

	/// <summary>
	/// usePaint sends even a solid-colour pen through WritePaintObject instead of the plain
	/// SetColor call.
	/// </summary>
	internal void WriteStrokeState (GraphicsPen pen, bool usePaint)
	{
		int lineCap;
		int lineJoin;
		float[] dashPattern;

		//Line style.
		if ((pen.PenType != PenType.SolidColor) || usePaint)
			WritePaintObject (pen.Brush, true);
		else
			_renderer.StreamWriter.SetColor (pen.Color, true, _contentWriter);
		_renderer.StreamWriter.SetLineWidth (pen.Width, _contentWriter);
		lineCap = GetLineCap (pen);
		_renderer.StreamWriter.SetLineCap (lineCap, _contentWriter);
		lineJoin = GetLineJoin (pen);
		_renderer.StreamWriter.SetLineJoin (lineJoin, _contentWriter);
		if (pen.LineJoin == System.Drawing.Drawing2D.LineJoin.MiterClipped)
			_renderer.StreamWriter.SetMiterLimit (pen.MiterLimit, _contentWriter);

		if (pen.DashStyle != System.Drawing.Drawing2D.DashStyle.Solid)
		{
			// A butt cap (0) is replaced by the pen's dash cap; strokeAdjust is then true when
			// either cap is non-zero, so a round start cap gives lineCap 1 and adjusts the dashes
			// without calling GetDashCap.
			int dashCap = 0;
			if (lineCap == 0)
			{
				dashCap = GetDashCap (pen);
				_renderer.StreamWriter.SetLineCap (dashCap, _contentWriter);
			}
			dashPattern = GetDashPattern (pen, (lineCap != 0) || (dashCap != 0));
			_renderer.StreamWriter.SetDashPattern (dashPattern, pen.DashOffset, _contentWriter);
		}
	}

	/// <summary>
	/// A ContentBox sets its brush colour directly; a Canvas2 or ShadingObject gets a pattern
	/// resource from the mapper, switches the colour space to Pattern and names that resource; any
	/// other paint type writes nothing.
	/// </summary>
	internal void WritePaintObject (FillSpec paint, bool stroke)
	{
		ContentBox solidPaint = paint as ContentBox;
		if (solidPaint != null)
		{
			_renderer.StreamWriter.SetColor (solidPaint.Brush.Color, stroke, _contentWriter);
			return;
		}

		Canvas2 canvas = paint as Canvas2;
		ShadingObject shading = paint as ShadingObject;
		if ((shading != null) || (canvas != null))
		{
			ResourceEntry resource = _resourceMapper.GetPatternResource (paint);
			_renderer.StreamWriter.SetColorSpace (PdfNames2.Pattern, stroke, _contentWriter);
			_contentWriter.Write (
				PdfNamedAction.GetString ("", 4),
				resource.Name,
				stroke ? PdfNamedAction.GetString ("", 4) : PdfNamedAction.GetString ("", 4));
		}
	}

	internal void WriteBitmap (Bitmap bitmap, PointF location, SizeF size)
	{
		ImageSourceBase image = new ImageSourceBase (bitmap);
		WriteImage (image, location, size);
	}

	/// <summary>
	/// The bytes are decoded only to read the pixel size; the original bytes go into the JpegImage,
	/// and Jpeg compression is set on the renderer's image settings before writing.
	/// </summary>
	internal void WriteImageBytes (byte[] data, PointF location, SizeF size)
	{
		Size pixelSize;
		using (MemoryStream stream = new MemoryStream (data))
		{
			Image image = Image.FromStream (stream);
			pixelSize = image.Size;
		}

		JpegImage jpegImage = new JpegImage (data, pixelSize);
		_renderer.ImageSettings.SetCompression (PdfImageCompressionCore.Jpeg);
		WriteImage (jpegImage, location, size);
	}

	internal void WriteImageBytesWithId (byte[] data, PointF location, SizeF size, long id)
	{
		Size pixelSize;
		using (MemoryStream stream = new MemoryStream (data))
		{
			Image image = Image.FromStream (stream);
			pixelSize = image.Size;
		}

		JpegImage jpegImage = new JpegImage (data, pixelSize);
		_renderer.ImageSettings.SetCompression (PdfImageCompressionCore.Jpeg);
		WriteImageWithId (jpegImage, location, size, id);
	}

	internal void WriteBitmapWithId (Bitmap bitmap, PointF location, SizeF size, long id)
	{
		ImageSourceBase image = new ImageSourceBase (bitmap);
		WriteImageWithId (image, location, size, id);
	}

	internal void WriteImage (ImageBase image, PointF location, SizeF size)
	{
		_renderer.StreamWriter.SaveState (_contentWriter);
		// Maps the unit image square onto the target rectangle with y flipped: location (10,20)
		// and size (100,50) give matrix (100,0,0,-50,10,70), sending (0,0) to (10,70) and (1,1) to
		// (110,20).
		Matrix matrix = new Matrix (size.Width, 0f, 0f, -size.Height, location.X, location.Y + size.Height);
		_renderer.StreamWriter.SetMatrix (matrix, _contentWriter);

		// Images that are not opaque or that use an Indexed colour space become named resources
		// referenced from the stream, and the rest are written inline; the surrounding save and
		// restore keeps the matrix from reaching later drawing.
		if (!image.IsOpaque || (image.ColorSpace == PdfNames2.Indexed))
		{
			ResourceWriter resource = _resourceMapper.GetImageResource (image);
			_contentWriter.Write (PdfNamedAction.GetString ("", 19), resource.Name);
		}
		else
		{
			ResourceWriter.WriteInlineImage (_contentWriter, image);
		}

		_renderer.StreamWriter.RestoreState (_contentWriter);
	}

	/// <summary>
	/// Same steps as WriteImage, except the image resource is looked up with the caller's id.
	/// </summary>
	internal void WriteImageWithId (ImageBase image, PointF location, SizeF size, long id)
	{
		_renderer.StreamWriter.SaveState (_contentWriter);
		Matrix matrix = new Matrix (size.Width, 0f, 0f, -size.Height, location.X, location.Y + size.Height);
		_renderer.StreamWriter.SetMatrix (matrix, _contentWriter);

		if (!image.IsOpaque || (image.ColorSpace == PdfNames2.Indexed))
		{
			ResourceWriter resource = _resourceMapper.GetImageResource (image, id);
			_contentWriter.Write (PdfNamedAction.GetString ("", 18), resource.Name);
		}
		else
		{
			ResourceWriter.WriteInlineImage (_contentWriter, image);
		}

		_renderer.StreamWriter.RestoreState (_contentWriter);
	}

	#endregion

	#region Helper Methods

	/// <summary>
	/// Returns PDF line cap numbers (0 butt, 1 round, 2 projecting square); StartCap decides, and
	/// EndCap is read only when StartCap is neither Square nor Round.
	/// </summary>
	private static int GetLineCap (GraphicsPen pen)
	{
		switch (pen.StartCap)
		{
			case System.Drawing.Drawing2D.LineCap.Square:
				return 2;
			case System.Drawing.Drawing2D.LineCap.Round:
				return 1;
		}

		switch (pen.EndCap)
		{
			case System.Drawing.Drawing2D.LineCap.Square:
				return 2;
			case System.Drawing.Drawing2D.LineCap.Round:
				return 1;
		}

		return 0;
	}

	/// <summary>
	/// Returns PDF line join numbers: 1 round, 2 bevel, and 0 miter for Miter, MiterClipped and any
	/// other value.
	/// </summary>
	private static int GetLineJoin (GraphicsPen pen)
	{
		System.Drawing.Drawing2D.LineJoin lineJoin = pen.LineJoin;

		switch (lineJoin) 
		{
			case System.Drawing.Drawing2D.LineJoin.Bevel:
				return 2;
			case System.Drawing.Drawing2D.LineJoin.Round:
				return 1;
			default:
				return 0;
		}
	}

	private static int GetDashCap (GraphicsPen pen)
	{
		System.Drawing.Drawing2D.DashCap dashCap = pen.DashCap;

		switch (dashCap)
		{
			case System.Drawing.Drawing2D.DashCap.Round:
				break;
			case System.Drawing.Drawing2D.DashCap.Triangle:
			default:
				return 0;
		}
		return 1;
	}

	/// <summary>
	/// Any DashStyle outside the six listed cases throws; a Custom pattern is cloned as well, so
	/// the array taken from the pen is left unscaled.
	/// </summary>
	private static float[] GetDashPattern (GraphicsPen pen, bool strokeAdjust)
	{
		float[] dashPattern;

		switch (pen.DashStyle)
		{
			case System.Drawing.Drawing2D.DashStyle.Solid:
				dashPattern = DashStyleSolid;
				break;
			case System.Drawing.Drawing2D.DashStyle.Dash:
				dashPattern = DashStyleDash;
				break;
			case System.Drawing.Drawing2D.DashStyle.Dot:
				dashPattern = DashStyleDot;
				break;
			case System.Drawing.Drawing2D.DashStyle.DashDot:
				dashPattern = DashStyleDashDot;
				break;
			case System.Drawing.Drawing2D.DashStyle.DashDotDot:
				dashPattern = DashStyleDashDotDot;
				break;
			case System.Drawing.Drawing2D.DashStyle.Custom:
				dashPattern = pen.DashPattern;
				break;

			default:
				throw new Exception (PdfNamedAction.GetString ("", 2));
		}

		// Make at least a copy of the array so that we don't modify the single instances.
		dashPattern = (float[]) dashPattern.Clone();
		MapDashPattern (pen, dashPattern, strokeAdjust);

		return dashPattern;
	}

	/// <summary>
	/// Scales each entry by the pen width, with 1 as the floor. With strokeAdjust, entries at
	/// indices NumericHelper.IsOdd accepts grow by one and the others shrink by one before scaling,
	/// offsetting caps that extend each dash by half the width at both ends; Dash {3,1} at width 2,
	/// with index 1 odd, becomes {2,2} and then {4,4}.
	/// </summary>
	private static void MapDashPattern (GraphicsPen pen, float[] dashPattern, bool strokeAdjust)
	{
		float scale;
		scale = Math.Max(pen.Width, 1.0f);

		for (int index = 0; index < dashPattern.Length; ++index) 
		{
			float item = dashPattern[index];
			if (NumericHelper.IsOdd(index)) 
			{
				if (strokeAdjust)
					item++;
			} 
			else 
			{
				if (strokeAdjust)
					item--;
			}
			dashPattern[index] = item * scale;
		}
	}

	#endregion

	#endregion
}
