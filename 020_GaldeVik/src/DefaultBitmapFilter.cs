/// <summary>
/// Concrete BitmapFilter that adds no behaviour beyond its base classes.
/// </summary>
internal class DefaultBitmapFilter : BitmapFilter
{
}
