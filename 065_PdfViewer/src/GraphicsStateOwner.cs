/// <summary>
/// Holds the GraphicsStateData that the GraphicsStateData constructor taking an owner assigns to
/// it.
/// </summary>
sealed class GraphicsStateOwner
{
	internal GraphicsStateData State;
}
