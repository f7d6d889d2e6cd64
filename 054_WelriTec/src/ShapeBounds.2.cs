/// <summary>
/// Bounds always returns the default rectangle, zero position and zero size.
/// </summary>
internal sealed class ShapeBounds
{
	public System.Drawing.Rectangle Bounds()
	{
		return default(System.Drawing.Rectangle);
	}
}
