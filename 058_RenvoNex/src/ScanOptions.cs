/// <summary>
/// Scan flags in which Recursive is the only bit and None means no options.
/// </summary>
[global::System.FlagsAttribute()]
internal enum ScanOptions
{
    None = 0,
    Recursive = 1,
}
