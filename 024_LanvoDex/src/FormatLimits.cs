/// <summary>
/// Groups fixed integer limits, a depth of 6 and a count of 1000, with a version number of 2.
/// </summary>
internal class FormatLimits {
    public const int DepthLimit = 6;
    public const int Version = 2;
    public const int CountLimit = 1000;
}
