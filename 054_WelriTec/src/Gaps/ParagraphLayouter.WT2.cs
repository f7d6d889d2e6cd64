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
