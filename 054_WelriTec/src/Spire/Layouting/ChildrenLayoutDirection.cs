namespace Spire.Layouting
{
	/// <summary>
	/// Direction in which a layout container places its children.
	/// </summary>
	internal enum ChildrenLayoutDirection
	{
		Horizontal = 0,
		Vertical = 1
	}
}
