/// <summary>
/// Wraps an opaque renderer-specific object from SaveState, readable through State.
/// </summary>
internal class GraphicsState
{
	private object state;

	public GraphicsState(object state)
	{
		this.state = state;
	}

	public object State
	{
		get
		{
			return state;
		}
	}
}
