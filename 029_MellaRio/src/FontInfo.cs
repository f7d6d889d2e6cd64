/// <summary>
/// Info0 to Info4 take 0 to 4, so default(FontInfo) is Info0.
/// </summary>
internal enum FontInfo
{
    Info0,
    Info1,
    Info2,
    Info3,
    Info4
}
