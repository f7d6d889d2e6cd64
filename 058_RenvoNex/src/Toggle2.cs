/// <summary>
/// A two-state switch in which Off is zero, so the default value is Off.
/// </summary>
internal enum Toggle2
{
    Off,
    On,
}
