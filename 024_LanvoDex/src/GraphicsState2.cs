/// <summary>
/// Bundles graphics attributes: int height and alpha, several IHandleContext values, sizes, a link,
/// a result pair and native handle info.
/// </summary>
internal struct GraphicsState2
{
	public int height;
	public IHandleContext width;
	public LinkInfo escapement;
	public IHandleContext Fill;
	public IntSize Stroke;
	public IntSize italic;
	public IHandleContext Shadow;
	public ResultPair strikeOut;
	public IHandleContext pitchAndFamily;
	public IHandleContext Background;
	public int Alpha;
	public NativeHandleInfo quality;
}
