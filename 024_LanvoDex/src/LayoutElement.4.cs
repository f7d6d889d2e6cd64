/// <summary>
/// Adds no members, so it behaves exactly as LayoutNodeBase under its own internal type name.
/// </summary>
internal class LayoutElement : LayoutNodeBase
{
}
