// Written from its callers: the page renderer's switches that the paginator's page loops (DocumentPaginator.RenderPages/.RenderPageRange) set on it.
internal partial class FontResolver
{
	private bool imageMode;

	private bool standalone;

	// The paginator was paused while the page was drawn: the renderer takes the pause over (LayoutArea reads it back as the renderer's IsPaused).
	internal void Pause()
	{
		IsPaused = true;
	}

	// The render-to-images call's image-mode switch (its forceUseGDI/usehighdelity argument in the other renderings).
	internal void SetImageMode(bool value)
	{
		imageMode = value;
	}

	// RenderPage draws one page straight onto a caller's Graphics, outside the paginator's page loop.
	internal void SetStandalone(bool value)
	{
		standalone = value;
	}
}
