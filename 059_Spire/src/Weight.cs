/// <summary>
/// Uint-backed pair with Normal at zero and Bold at one.
/// </summary>
internal enum Weight : uint
{
    Normal,
    Bold
}
