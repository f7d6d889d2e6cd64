// Written from its callers (CellRecordWriter4, ImageRenderer, EmfPageConverter, ImageExportCanvas, MetafileRenderer, ChartImageExporter, TableRenderer):
// the page of the sheet image renderers and the canvas a page is output on.
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

// A page of the drawing model: its size in points and its rotation (0 upright, as the two-size constructor gives).
// Rendering hands the page to a canvas (a painter or a document) that outputs its items; the sheet page renderers
// override Render to build the page first.
internal class CanvasTarget : PaintTarget
{
	private SizeF pageSize;
	private int rotation;

	public CanvasTarget(float width, float height)
		: this(new SizeF(width, height), 0)
	{
	}

	public CanvasTarget(SizeF pageSize, int rotation)
	{
		this.pageSize = pageSize;
		this.rotation = rotation;
	}

	public SizeF GetPageSize()
	{
		return pageSize;
	}

	public void SetPageSize(SizeF value)
	{
		pageSize = value;
	}

	public virtual void Render(ChartCanvas canvas)
	{
		canvas.PaintPage(this);
	}
}

// What pages are output on. While a page is rendered it collects the picture and chart groups placed on the sheet
// (Records, shown where they meet the page Bounds) and the column and row indexes the page shows (for the headings).
internal abstract partial class ChartCanvas
{
	internal ArrayList Records = new ArrayList();
	internal ClipRegion Bounds;
	internal ArrayList ColumnIndexes = new ArrayList();
	internal ArrayList RowIndexes = new ArrayList();
	// the format pictures of the sheet are embedded in (EMF keeps metafiles as they are)
	internal ImageFormat ImageFormat;

	// Outputs a built page.
	protected internal abstract void PaintPage(CanvasTarget page);

	// How the text layouts set a text item's spacing for this canvas (RichTextLayout): true, as the ratio of the laid-out
	// width to the width of the text in its font (the canvas stretches the text to it); false, as the space added after
	// each character.
	public virtual bool UsesRatioSpacing()
	{
		return false;
	}

	// Called when the output of a page is done.
	public virtual void Complete()
	{
	}
}

// A picture on a page: the decoded image drawn into its rectangle (position and size in points); its label names the
// picture's area on the page (a link target or the picture's name).
internal class ImageContent : ChartPageData
{
	private PointF location;
	private SizeF size;
	private ImageContentSource source;
	private bool interpolate;
	private ChartLayoutItem label;

	// The image is read from the stream's current position.
	public static ImageContent FromStream(PointF location, SizeF size, Stream stream)
	{
		ImageContent image = new ImageContent();
		image.location = location;
		image.size = size;
		image.source = new ImageContentSource(stream);
		return image;
	}

	public PointF GetLocation()
	{
		return location;
	}

	public SizeF GetSize()
	{
		return size;
	}

	public ClipRegion GetBounds()
	{
		return new ClipRegion(new RectangleF(location, size));
	}

	public ImageContentSource GetSource()
	{
		return source;
	}

	public bool IsInterpolate()
	{
		return interpolate;
	}

	// smooth scaling when drawn larger or smaller than its pixels
	public void SetInterpolate(bool value)
	{
		interpolate = value;
	}

	public ChartLayoutItem GetLabel()
	{
		return label;
	}

	public void SetLabel(ChartLayoutItem value)
	{
		label = value;
	}
}

// The decoded image of a picture: its pixels and its natural size in points (pixels at the image's resolution, 96 dpi
// when it has none).
internal class ImageContentSource
{
	private readonly Image image;

	public ImageContentSource(Stream stream)
	{
		// GDI+ keeps reading the stream while the image lives: decode from a copy of its own
		MemoryStream copy = new MemoryStream();
		stream.CopyTo(copy);
		copy.Position = 0L;
		image = Image.FromStream(copy);
	}

	public Image GetImage()
	{
		return image;
	}

	public int GetPixelWidth()
	{
		return image.Width;
	}

	public int GetPixelHeight()
	{
		return image.Height;
	}

	public double GetWidth()
	{
		return image.Width * 72.0 / Resolution(image.HorizontalResolution);
	}

	public double GetHeight()
	{
		return image.Height * 72.0 / Resolution(image.VerticalResolution);
	}

	private static double Resolution(float dpi)
	{
		return dpi > 0f ? dpi : 96.0;
	}
}

// The thing an exporter draws (a chart, shape, page preview or shape export job): a metafile or bitmap canvas registers
// itself with it when it is made, and has it render itself onto the registered canvas.
internal interface IObjectReference
{
	void Register(Canvas canvas);

	void Render();
}

internal partial class ExportJob
{
	void IObjectReference.Register(Canvas canvas)
	{
		Canvas = canvas;
	}
}

internal partial class Shape
{
	void IObjectReference.Register(Canvas canvas)
	{
		setPainter(canvas);
	}
}

internal partial class ChartView
{
	void IObjectReference.Register(Canvas canvas)
	{
		SetRenderContext(canvas);
	}
}

internal partial class PagePreview
{
	void IObjectReference.Register(Canvas canvas)
	{
		Canvas = canvas;
	}

	void IObjectReference.Render()
	{
		RenderPreview();
	}
}

internal partial class ShapeStyle5
{
	void IObjectReference.Register(Canvas canvas)
	{
		Renderer = canvas;
	}

	void IObjectReference.Render()
	{
		Draw();
	}
}
