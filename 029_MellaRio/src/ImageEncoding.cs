/// <summary>
/// Encoding0 to Encoding8 run 0 to 8 without gaps; the callers' names after them take fresh values
/// from 9 up. default(ImageEncoding) is Encoding0.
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
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Bmp = 9,
    Emf = 10,
    Gif = 11,
    Jpeg = 12,
    Pict = 13,
    Png = 14,
    Tiff = 15,
    Unknown = 16,
    Wmf = 17
}
