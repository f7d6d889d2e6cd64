/// <summary>
/// Wraps a single RectIntRecord as its Target.
/// </summary>
internal struct ResourceHandle
{
	public RectIntRecord Target;
}
