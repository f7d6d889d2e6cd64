/// <summary>
/// The only value is 0, the default.
/// </summary>
internal enum SingleMode
{
    Default = 0,
}
