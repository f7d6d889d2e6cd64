// Names the block/page renderers give the paragraph layouter's two drawing targets and the flag choosing between them (forwarders).
using System.Drawing;

internal partial class ParagraphLayouter
{
	// Set by the constructor that takes the clip-controller canvas: drawing goes there instead of to the GDI+ Graphics.
	private bool byo;

	internal bool byx()
	{
		return byo;
	}

	internal bool IsCanvasMode()
	{
		return byo;
	}

	internal bool HasCanvas()
	{
		return byo;
	}

	internal bool IsCanvasOutput()
	{
		return byo;
	}

	// Font choice follows the drawing target: engine fonts (ResolveFormat, MeasureString7) for the canvas, GDI+ fonts otherwise.
	internal bool UseFontEngine()
	{
		return byo;
	}

	internal bool IsPdfOutput()
	{
		return byo;
	}

	// Set by LayoutArea.LayoutBody: the range being laid out is a header or footer.
	private bool isHeaderFooter;

	internal bool IsHeaderFooter
	{
		get
		{
			return isHeaderFooter;
		}
		set
		{
			isHeaderFooter = value;
		}
	}

	internal bool UsePdfCanvas
	{
		get
		{
			return byo;
		}
	}

	internal System.Drawing.Graphics ᜐ()
	{
		return GetCanvas();
	}

	internal System.Drawing.Graphics Graphics
	{
		get
		{
			return GetCanvas();
		}
	}

	internal ClipController ᜍ()
	{
		return CurrentSection;
	}

	internal ClipController PdfCanvas
	{
		get
		{
			return CurrentSection;
		}
	}
}
