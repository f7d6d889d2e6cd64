/// <summary>
/// Navigate attaches a fresh instance to a shape; SplitItem passes the item's FutureData.pplBase,
/// or null when FutureData is absent, to NodeHelper.CreateDecorations.
/// </summary>
internal class TreeChildNavigator : GroupedElement
{
  internal static void Navigate(CompositeShape shape)
  {
    TreeChildNavigator navigator = new TreeChildNavigator();
    navigator.Attach(shape);
  }

  protected override GeometryHelper3[] SplitItem(GeometryHelper3 item)
  {
    LineEndStyle endStyle = item.FutureData == null ? (LineEndStyle) null : item.FutureData.pplBase;
    return NodeHelper.CreateDecorations(item, endStyle);
  }
}
