namespace Spire.Layouting
{
	/// <summary>
	/// How far the layout of a frame has come.
	/// </summary>
	internal enum FrameLayoutState
	{
		None = 0,
		Layouting = 1,
		Layouted = 2
	}
}
