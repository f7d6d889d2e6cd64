internal partial class ViewRenderer : ISessionHost
{
	private ChartView view;

	private TileStyle backBuffer;

	private ElementStyle renderer;

	private float zoom;

	private float offsetX;

	private float offsetY;

	private float pageWidth;

	private float margin;

	private bool disposed;

	internal ViewRenderer(ChartView view)
	{
		this.view = view;
		// Renderer and BackBuffer are the same objects that Border and Context return, so both
		// must exist before the next lines set the default white solid fill and black solid border
		// through those accessors.
		renderer = new ElementStyle(view);
		backBuffer = new TileStyle(view);
		Context().SetFillType(TextAlign.Solid);
		Context().SetForeColor(System.Drawing.Color.White);
		Border().Kind(TextAlign.Solid);
		Border().SetColor(System.Drawing.Color.Black);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChartView SourceDocument()
	{
		return view;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ElementStyle Renderer()
	{
		return renderer;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public BorderWriter Border()
	{
		return renderer;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal TileStyle BackBuffer()
	{
		return backBuffer;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public BrushHost Context()
	{
		return backBuffer;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float Zoom()
	{
		return zoom;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetZoom(float value)
	{
		zoom = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float OffsetX()
	{
		return offsetX;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOffsetX(float value)
	{
		offsetX = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float OffsetY()
	{
		return offsetY;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOffsetY(float value)
	{
		offsetY = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float PageWidth()
	{
		return pageWidth;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPageWidth(float value)
	{
		pageWidth = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float Margin()
	{
		return margin;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetMargin(float value)
	{
		margin = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float CenterX()
	{
		// Example: zoom 10 and offsetY 40 give 10 + 20 = 30; only offsetY is halved.
		return Zoom() + OffsetY() / 2f;
	}

	internal float ComputeScale(bool useMargin, int divisor, int count)
	{
		// Series depth is read as a percentage and added to count as a fraction of one slot;
		// example: depth 100, margin 300, divisor 3 and count 4 give size 100 and 100 / (4 + 1) =
		// 20.
		float spacing = view.GetSeriesDepth() / 100f;
		float size = 0f;
		if (useMargin)
		{
			// This is float division by the int divisor, so a divisor of 0 yields infinity or NaN
			// rather than an exception.
			size = Margin() / divisor;
		}
		else
		{
			size = OffsetY() / divisor;
		}
		return size / (count + spacing);
	}

	internal float ComputeFitWidth()
	{
		float ratio = view.ZoomHeight() / 100f;
		// Example: page width 600 with ZoomHeight 50 gives ratio 0.5 and 600 / 1.5 = 400.
		return PageWidth() / (1f + ratio);
	}

	~ViewRenderer()
	{
		ReleaseManaged(false);
	}

	public void Dispose()
	{
		ReleaseManaged(true);
		System.GC.SuppressFinalize(this);
	}

	protected virtual void ReleaseManaged(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		// Only backBuffer is released here, and only on an explicit Dispose; the disposed flag
		// makes later calls return at once.
		if (disposing && backBuffer != null)
		{
			backBuffer.Dispose();
		}
		disposed = true;
	}
}
