/// <summary>
/// Bit flags for read and write access; Read and Write combined give 3.
/// </summary>
[global::System.FlagsAttribute()]
internal enum AccessFlags4
{
    None = 0,
    Read = 1,
    Write = 2,
}
