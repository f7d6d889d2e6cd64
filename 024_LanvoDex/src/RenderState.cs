/// <summary>
/// Groups a surface, renderer, value, depth, context and options as six public fields.
/// </summary>
internal class RenderState
{
	// Fields
	public IExtendedSurface Owner;
	public Renderer Parent;
	public object Value;
	public int Depth;
	public object Context;
	public ExecutionPolicy Options;
}
