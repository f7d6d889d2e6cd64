/// <summary>
/// Pairs an IntRect2 location with an IntSize2 size.
/// </summary>
internal struct CssRule
{
	public IntRect2 location;
	public IntSize2 size;
}
