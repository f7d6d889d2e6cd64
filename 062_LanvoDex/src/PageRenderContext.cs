/*
 * Carries rendering state for one page: the reader context, a frame stack whose current frame
 * supplies width, height and depth, and a separately stored size that the frames do not affect.
 */
using System.Drawing;

internal class PageRenderContext
{
	private readonly ReaderContext document;

	private readonly FrameStack metrics;

	private SizeF size;

	public PageRenderContext(ReaderContext document)
	{
		this.document = document;
		this.metrics = new FrameStack();
	}

	public ReaderContext Document
	{
		get
		{
			return this.document;
		}
	}

	public FrameStack Metrics
	{
		get
		{
			return this.metrics;
		}
	}

	public double Width
	{
		get
		{
			// Reads Metrics.Current() on every access and stores nothing, so the result follows
			// whichever frame is current at that moment.
			return this.Metrics.Current().GetWidth();
		}
	}

	public double Height
	{
		get
		{
			return this.Metrics.Current().GetHeight();
		}
	}

	public double Depth
	{
		get
		{
			return this.Metrics.Current().GetDepth();
		}
	}

	public SizeF Size
	{
		get
		{
			return this.size;
		}
		set
		{
			this.size = value;
		}
	}
}
