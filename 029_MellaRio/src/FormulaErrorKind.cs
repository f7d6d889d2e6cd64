/// <summary>
/// This enum has five codes, 0 to 4.
/// </summary>
internal enum FormulaErrorKind : int
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    // The callers use the codes as the kind of a colour: SheetRecordReader turns the file's indexed, RGB and
    // theme colours into (FormulaErrorKind)3, 2 and 4, and ColorValue2 reads those as Indexed, Rgb and Theme;
    // None and Automatic (Auto in ColorValue2) are the two codes left, apart in the switches that name both.
    None = 0,
    Automatic = 1,
    Auto = 1,
    Rgb = 2,
    Indexed = 3,
    Theme = 4,
    // The built-in style tables pass Thin, Value, Medium, aovf1 and double_1 with an ARGB colour (Color.Black.ToArgb() ...): RGB colours;
    // ThemeColor with a theme colour index and a tint: theme colours. The XLSB colour reader (RecordParser4.DecodeValue) gives the
    // file's colour types 0 (automatic) and 3 (theme) the names ArgbColor and NamedColor; Empty is the no-colour code.
    Thin = Rgb,
    Value = Rgb,
    aovf1 = Rgb,
    double_1 = Rgb,
    Medium = Rgb,
    ThemeColor = Theme,
    ArgbColor = Automatic,
    NamedColor = Theme,
    Empty = None,
    // SystemColor: ColorValue2's fifth colour kind (read like Indexed as an RGB value); System: the same kind as CellFormat7 and
    // RecordParser4.ReadContinueRecord give the BIFF colour indexes of 64 and up (below 64: Indexed); Scheme: a scheme (theme) colour index
    // (ColorParser); Name: a theme colour index (PageList sets it with a built-in style's theme index and tint, as its twin SheetItemList
    // (ColorMode)4; CacheWriter writes the tab colour extension for it)
    SystemColor = 5,
    System = SystemColor,
    Scheme = Theme,
    Name = Theme
}
