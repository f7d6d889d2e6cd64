/// <summary>
/// A disposable graphics object that exposes its RenderTarget and draws itself onto a context at x,
/// y.
/// </summary>
internal interface IBitmapSurface : IGraphicsBase, System.IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	RenderTarget Surface();

	void Draw(IGraphicsContext context, float x, float y);
}
