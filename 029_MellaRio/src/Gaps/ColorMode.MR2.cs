// Enum held by no folder: the kind of a colour (ColorSpec.Mode / SetMode), written from its callers. The values are the
// file format's colour type codes (0 automatic, 1 indexed, 2 RGB, 3 theme, 4 not set): the code's own casts give
// (ColorMode)2 = RGB and (ColorMode)3 = workbook (theme) colour. System (an indexed colour of 64 and up, read from
// the palette code) has no code of its own; BiffRecord.GetTypeCode writes it as 4.
internal enum ColorMode
{
    Auto = 0,
    Automatic = Auto,
    Indexed = 1,
    Rgb = 2,
    Theme = 3,
    None = 4,
    System = 5,
}
