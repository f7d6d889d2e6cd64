/// <summary>
/// Low, Normal and High in rising order, numbered 0 to 2.
/// </summary>
internal enum PriorityLevel4
{
    Low,
    Normal,
    High,
}
