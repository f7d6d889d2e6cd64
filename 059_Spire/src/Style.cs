/// <summary>
/// Uint-backed; Standard aliases Plain at zero, BoldItalic is three.
/// </summary>
internal enum Style : uint
{
    Plain,
    Standard = Plain,
    Bold,
    Italic,
    BoldItalic
}
