/// <summary>
/// Adds no members; instances behave exactly as TextStyleSettings does.
/// </summary>
class PlainFontFamilyInfo : TextStyleSettings
{
}
