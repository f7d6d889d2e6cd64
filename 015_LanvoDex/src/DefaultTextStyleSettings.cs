/// <summary>
/// Concrete, unchanged TextStyleSettings: empty labels and zero indices by default.
/// </summary>
internal class DefaultTextStyleSettings : TextStyleSettings
{
}
