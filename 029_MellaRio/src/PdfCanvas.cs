// Written from its callers (PageImageExporter, ImageRenderer "Canvas is PdfDocument"): the PDF canvas the workbook-to-PDF
// exporter draws the sheet pages on, over LanvoDex's public document and canvas, and its settings; the canvas members the exporter calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Graphics;

internal abstract partial class ChartCanvas
{
	// black-and-white output (the sheet's print setting or the converter's): colours are drawn as their grey
	internal bool Monochrome;

	public void SetMonochrome(bool value)
	{
		Monochrome = value;
	}

	// Outputs a page (a sheet page builds itself first).
	public void Draw(CanvasTarget page)
	{
		page.Render(this);
	}

	// Called when the pages of the next sheet begin.
	public virtual void NewSection()
	{
	}

	// Called when all pages are output.
	public virtual void Finish()
	{
	}
}

internal partial class ChartPainter2
{
	internal static GraphicsPath BuildPath(ClipPath shape)
	{
		return ToGraphicsPath(shape);
	}

	internal static Matrix BuildMatrix(TransformMatrix transform)
	{
		return ToMatrix(transform);
	}
}

// The writer settings the exporter fills before the document is made: document information and compression.
internal partial class PdfWriterSettings
{
	internal LanvoDex.PdfCompressionLevel Compression = LanvoDex.PdfCompressionLevel.Normal;
	internal string Author;
	internal string Title;
	internal string Subject;
	internal string Keywords;

	public void SetCompression(LanvoDex.PdfCompressionLevel value)
	{
		Compression = value;
	}

	public void SetAuthor(string value)
	{
		Author = value;
	}

	public void SetTitle(string value)
	{
		Title = value;
	}

	public void SetSubject(string value)
	{
		Subject = value;
	}

	public void SetKeywords(string value)
	{
		Keywords = value;
	}
}

// Draws each page of the drawing model as a page of a LanvoDex document (vector: groups under their transform and clip,
// paths filled and stroked, pictures, text in its TrueType font) and writes the document to the stream when finished.
// Pictures and text are placed under the translation, rotation and scale of their groups (a shear is not kept).
internal partial class PdfDocument : ChartCanvas
{
	private readonly Stream output;
	private readonly PdfWriterSettings settings;
	private readonly LanvoDex.PdfDocument document = new LanvoDex.PdfDocument();
	private readonly Dictionary<string, PdfTrueTypeFont> fonts = new Dictionary<string, PdfTrueTypeFont>();
	private readonly Dictionary<ImageContentSource, PdfImage> images = new Dictionary<ImageContentSource, PdfImage>();
	private PdfCanvas canvas;
	private Matrix transform;

	public PdfDocument(Stream output, PdfWriterSettings settings)
	{
		this.output = output;
		this.settings = settings;
		ImageFormat = ImageFormat.Png;
	}

	public LanvoDex.PdfDocument GetDocument()
	{
		return document;
	}

	// text is stretched to its laid-out width by a horizontal scale
	public override bool UsesRatioSpacing()
	{
		return true;
	}

	protected internal override void PaintPage(CanvasTarget page)
	{
		canvas = document.Pages.Add(page.GetPageSize(), new PdfMargins(0f)).Canvas;
		transform = new Matrix();
		PaintItems(page);
		transform.Dispose();
		canvas = null;
	}

	public override void Finish()
	{
		// nothing drawn (the page-split pass only lays the pages out): nothing to write
		if (document.Pages.Count == 0)
		{
			return;
		}
		if (settings != null)
		{
			document.CompressionLevel = settings.Compression;
			document.DocumentInformation.Author = settings.Author;
			document.DocumentInformation.Title = settings.Title;
			document.DocumentInformation.Subject = settings.Subject;
			document.DocumentInformation.Keywords = settings.Keywords;
		}
		AddLinkAnnotations();
		document.SaveToStream(output);
	}

	private void PaintItems(PaintTarget page)
	{
		foreach (ChartPageData item in page.GetItems())
		{
			Paint(item);
		}
	}

	private void Paint(ChartPageData item)
	{
		ShapeGroup group = item as ShapeGroup;
		if (group != null)
		{
			PdfGraphicsState state = canvas.Save();
			Matrix outer = transform;
			transform = outer.Clone();
			if (group.GetTransform() != null)
			{
				using (Matrix matrix = ChartPainter2.BuildMatrix(group.GetTransform()))
				{
					transform.Multiply(matrix);
				}
			}
			if (group.GetClip() != null)
			{
				PdfPath clip = ToPdfPath(group.GetClip());
				if (clip != null)
				{
					canvas.SetClip(clip);
				}
			}
			PaintItems(group);
			transform.Dispose();
			transform = outer;
			canvas.Restore(state);
			return;
		}
		ClipPath shape = item as ClipPath;
		if (shape != null)
		{
			PaintPath(shape);
			return;
		}
		ImageContent picture = item as ImageContent;
		if (picture != null)
		{
			PaintImage(picture);
			return;
		}
		TextElement2 text = item as TextElement2;
		if (text != null)
		{
			PaintText(text);
			return;
		}
		ChartLayoutItem link = item as ChartLayoutItem;
		if (link != null)
		{
			AddLinkRun(link);
			return;
		}
		PaintTarget container = item as PaintTarget;
		if (container != null)
		{
			PaintItems(container);
		}
	}

	private void PaintPath(ClipPath shape)
	{
		PdfPath path = ToPdfPath(shape);
		if (path == null)
		{
			return;
		}
		BrushBase fill = shape.GetBrush();
		if (fill is DashedPen)
		{
			Stroke((DashedPen)fill, path);
		}
		else if (fill is ColorBrush)
		{
			Color color = Map(((ColorBrush)fill).Color);
			PdfGraphicsState state = canvas.Save();
			SetAlpha(1f, color.A);
			canvas.DrawPath(new PdfSolidBrush(new PdfRGBColor(color)), path);
			canvas.Restore(state);
		}
		if (shape.GetPen() != null)
		{
			Stroke(shape.GetPen(), path);
		}
	}

	private void Stroke(DashedPen source, PdfPath path)
	{
		Color color;
		PdfPen pen = ToPdfPen(source, out color);
		PdfGraphicsState state = canvas.Save();
		SetAlpha(color.A / 255f, 255);
		canvas.DrawPath(pen, path);
		canvas.Restore(state);
	}

	private void PaintImage(ImageContent picture)
	{
		PdfImage image;
		if (!images.TryGetValue(picture.GetSource(), out image))
		{
			image = PdfImage.FromImage(picture.GetSource().GetImage());
			images[picture.GetSource()] = image;
		}
		PdfGraphicsState state = canvas.Save();
		ApplyTransform(transform);
		canvas.DrawImage(image, new RectangleF(picture.GetLocation(), picture.GetSize()));
		canvas.Restore(state);
	}

	// As the GDI+ painter: from the baseline point under the text's own transform, superscripts raised by a third of the
	// font size, subscripts lowered by a sixth, the spacing ratio as a horizontal scale.
	private void PaintText(TextElement2 text)
	{
		FontDescriptor font = text.GetFont();
		if (font == null || string.IsNullOrEmpty(text.GetText()))
		{
			return;
		}
		float baseline = text.GetLocation().Y;
		if (text.IsSuperscript())
		{
			baseline -= font.GetSize() / 3f;
		}
		else if (text.IsSubscript())
		{
			baseline += font.GetSize() / 6f;
		}
		using (Matrix matrix = transform.Clone())
		{
			if (text.GetTransform() != null)
			{
				using (Matrix own = ChartPainter2.BuildMatrix(text.GetTransform()))
				{
					matrix.Multiply(own);
				}
			}
			matrix.Translate(text.GetLocation().X, baseline);
			if (text.GetSpacing() > 0f)
			{
				matrix.Scale(text.GetSpacing(), 1f);
			}
			Color color = Map(text.GetColor());
			PdfGraphicsState state = canvas.Save();
			ApplyTransform(matrix);
			SetAlpha(1f, color.A);
			canvas.DrawString(text.GetText(), GetFont(font), new PdfSolidBrush(new PdfRGBColor(color)), 0f, -font.GetAscent());
			canvas.Restore(state);
		}
	}

	// a colour with alpha is drawn with the canvas transparency (inside a saved state)
	private void SetAlpha(float penAlpha, int brushAlpha)
	{
		if (penAlpha < 1f || brushAlpha < 255)
		{
			canvas.SetTransparency(penAlpha, brushAlpha / 255f);
		}
	}

	private PdfTrueTypeFont GetFont(FontDescriptor descriptor)
	{
		Font native = descriptor.CreateNativeFont();
		string key = native.Name + "|" + native.SizeInPoints + "|" + (int)native.Style;
		PdfTrueTypeFont font;
		if (!fonts.TryGetValue(key, out font))
		{
			font = new PdfTrueTypeFont(native, true);
			fonts[key] = font;
		}
		return font;
	}

	// The canvas takes translation, rotation and scale: the matrix is applied as these three.
	private void ApplyTransform(Matrix matrix)
	{
		float[] e = matrix.Elements;
		canvas.TranslateTransform(e[4], e[5]);
		float scaleX = (float)Math.Sqrt(e[0] * e[0] + e[1] * e[1]);
		if (scaleX == 0f)
		{
			return;
		}
		float angle = (float)(Math.Atan2(e[1], e[0]) * 180.0 / Math.PI);
		if (angle != 0f)
		{
			canvas.RotateTransform(angle);
		}
		canvas.ScaleTransform(scaleX, (e[0] * e[3] - e[1] * e[2]) / scaleX);
	}

	// The path's figures in page coordinates (its own transform and its groups' applied).
	private PdfPath ToPdfPath(ClipPath shape)
	{
		using (GraphicsPath path = ChartPainter2.BuildPath(shape))
		{
			if (path.PointCount == 0)
			{
				return null;
			}
			path.Transform(transform);
			PdfPath result = new PdfPath(path.PathPoints, path.PathTypes);
			result.FillMode = path.FillMode == FillMode.Winding ? PdfFillMode.Winding : PdfFillMode.Alternate;
			return result;
		}
	}

	// The pen in page coordinates: its width scaled as the groups' transform scales areas.
	private PdfPen ToPdfPen(DashedPen source, out Color color)
	{
		color = source.Color;
		if (source.Brush is ColorBrush)
		{
			color = ((ColorBrush)source.Brush).Color;
		}
		else if (source.SourceBrush is SolidBrush)
		{
			color = ((SolidBrush)source.SourceBrush).Color;
		}
		float[] e = transform.Elements;
		float scale = (float)Math.Sqrt(Math.Abs(e[0] * e[3] - e[1] * e[2]));
		color = Map(color);
		PdfPen pen = new PdfPen(new PdfRGBColor(color), source.Width * scale);
		PdfLineCap cap;
		if (Enum.TryParse(source.StartCap.ToString(), out cap))
		{
			pen.LineCap = cap;
		}
		PdfLineJoin join;
		if (Enum.TryParse(source.LineJoin.ToString(), out join))
		{
			pen.LineJoin = join;
		}
		pen.MiterLimit = source.MiterLimit;
		PdfDashStyle dash;
		if (Enum.TryParse(source.DashStyle.ToString(), out dash))
		{
			pen.DashStyle = dash;
		}
		if (source.DashStyle == DashStyle.Custom && source.DashPattern != null)
		{
			pen.DashPattern = source.DashPattern;
		}
		pen.DashOffset = source.DashOffset;
		return pen;
	}

	private Color Map(Color color)
	{
		if (!Monochrome)
		{
			return color;
		}
		int grey = (int)(color.R * 0.299 + color.G * 0.587 + color.B * 0.114);
		return Color.FromArgb(color.A, grey, grey, grey);
	}
}

internal partial class WorkbookContext
{
	// The sheets in order (the exporters walk them with foreach).
	public IEnumerator GetEnumerator()
	{
		for (int index = 0; index < Count; index++)
		{
			yield return GetSheet(index);
		}
	}
}

namespace MellaRio.Core.Converter.Exporting.EMF
{
	// The cells a printed page shows (1-based first and last column and row), per page index (XlsWorkbook.SplitPageInfo).
	public class PageColRow
	{
		public int StartCol { get; set; }

		public int EndCol { get; set; }

		public int StartRow { get; set; }

		public int EndRow { get; set; }
	}
}
