/// <summary>
/// The only value is 0, the default.
/// </summary>
internal enum SingleMode
{
    Default = 0,
    // The name MessageModel's load and save checks give its only value (the one format it reads and writes).
    Tnef = Default,
}
