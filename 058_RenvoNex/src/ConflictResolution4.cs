/// <summary>
/// Three overwrite policies, ranging from never overwriting, through automatic resolution, to
/// always overwriting.
/// </summary>
internal enum ConflictResolution4
{
    NeverOverwrite,
    AutoResolve,
    AlwaysOverwrite,
}
