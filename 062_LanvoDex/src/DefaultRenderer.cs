/// <summary>
/// Adds no members, so it behaves exactly as TextAttributeBase under its own type name.
/// </summary>
internal class DefaultRenderer : TextAttributeBase
{
}
