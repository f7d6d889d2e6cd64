/// <summary>
/// Values run 0 to 8 without gaps. default(ImageEncoding) is Encoding0.
/// </summary>
internal enum ImageEncoding
{
    Encoding0 = 0,
    Encoding1 = 1,
    Encoding2 = 2,
    Encoding3 = 3,
    Encoding4 = 4,
    Encoding5 = 5,
    Encoding6 = 6,
    Encoding7 = 7,
    Encoding8 = 8,
}
