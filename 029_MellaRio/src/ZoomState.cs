/// <summary>
/// Keeps a zoom level, starting at 25, for a ViewState2. Changing the level clears that state's
/// enabled flag, while CopyFrom copies only the level.
/// </summary>
internal class ZoomState
{
	private ViewState2 state;
	private int level = 25;

	internal ZoomState(ViewState2 state)
	{
		this.state = state;
	}

	internal void CopyFrom(ZoomState other)
	{
		level = other.level;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetLevel()
	{
		return level;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLevel(int value)
	{
		level = value;
		state.ApplyEnabled(false);
	}
}
