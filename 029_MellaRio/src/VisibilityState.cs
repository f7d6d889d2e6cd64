/// <summary>
/// Holds visible and enabled switches, both true by default; CopyFrom copies them together.
/// </summary>
internal class VisibilityState
{
	public bool IsVisible;

	public bool IsEnabled;

	internal VisibilityState()
	{
		IsEnabled = true;
		IsVisible = true;
	}

	internal void CopyFrom(VisibilityState source)
	{
		IsEnabled = source.IsEnabled;
		IsVisible = source.IsVisible;
	}
}
