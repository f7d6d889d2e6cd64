/// <summary>
/// Flag bits 1, 2 and 4; with no zero member, an empty combination has no name.
/// </summary>
[global::System.FlagsAttribute()]
internal enum CompressionFlags
{
    Option1 = 1,
    Option2 = 2,
    Option4 = 4,
}
