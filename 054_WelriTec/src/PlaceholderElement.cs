/// <summary>
/// Subclass of TextBase that adds no members; its constructor is empty.
/// </summary>
internal class PlaceholderElement : TextBase
{
  public PlaceholderElement()
  {
  }
}
