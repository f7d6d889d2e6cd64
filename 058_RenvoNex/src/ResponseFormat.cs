using Spire.License;

/// <summary>
/// Six consecutive values run from 0 to 5.
/// </summary>
internal enum ResponseFormat
{
    pkt = 0,
    pku = 1,
    pkv = 2,
    pkw = 3,
    pkx = 4,
    pky = 5,
}
