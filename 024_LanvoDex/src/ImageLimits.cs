/// <summary>
/// Holds constants: a channel limit, a default limit and a millisecond timeout.
/// </summary>
class ImageLimits
{
    public const int ChannelLimit = 6;
    public const int DefaultLimit = 2;
    public const int TimeoutMs = 1000;
}
