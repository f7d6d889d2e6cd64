/// <summary>
/// Two toggles, 0 and 1; the default value is Toggle0.
/// </summary>
internal enum FlagKind : int
{
    Toggle0 = 0,

    Toggle1 = 1
}
