/// <summary>
/// Pairs a rectangle converter with its resource data.
/// </summary>
struct ResourcePair
{
  public RectConverter Rect;
  public ResourceData Data;
}
