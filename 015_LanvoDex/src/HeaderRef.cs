/// <summary>
/// Wraps a single RectangleConverter reference named Source.
/// </summary>
internal struct HeaderRef
{
	public RectangleConverter Source;
}
