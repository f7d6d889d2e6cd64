/// <summary>
/// Enum with a single member, Default, whose value is zero.
/// </summary>
internal enum DefaultOnly2
{
    Default = 0,
}
