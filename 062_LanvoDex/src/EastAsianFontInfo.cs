/// <summary>
/// Adds nothing to TextAttributeBase and uses its title, description, width and height as they are.
/// </summary>
internal class EastAsianFontInfo : TextAttributeBase
{
}
