// Written from its callers: the save/export format a ConfigBase carries (Host), also used for formula-text flavours and image targets.
// Values fixed by the code's own switches (FormatResolver.CreateHandler / MapKindToFormat, CsvOptions): Csv 1 (CsvOptions' default,
// FileFormat2 1), DelimitedText 11 (a Host MapKindToFormat keeps; Text becomes Csv), Default 5 (ConfigurableRecord), Xlsx..Xltm 6..9
// (ExportSettingsWrapper; order as Workbook2.SaveWithOptions lists them), MainFont 15 (ToggleOptions), Empty 16 (EmptyRecord), 255 none.
// The rest have own numbers from 1000 (in memory only): CreateHandler has no case for them (Text, Ods, Xlsb fall to its default).
internal enum BuiltinFormat
{
    Csv = 1,
    Default = 5,
    Xlsx = 6,
    Xlsm = 7,
    Xltx = 8,
    Xltm = 9,
    DelimitedText = 11,
    MainFont = 15,
    Empty = 16,
    Text = 1000,
    Ods = 1001,
    Xlsb = 1002,
    Localized = 1003,
    SpaceSeparated = 1004,
    ufc = 1005,
    Special1 = 1006,
    Special2 = 1007,
    Special3 = 1008,
    Special4 = 1009,
    PDFType = 1010,
    Xps = 1011,
    XPS = Xps,
    Bmp = 1012,
    Bitmap = Bmp,
    Tiff = 1013,
    Svg = 1014,
    EmfPlus = 1015,
    Pcl = 1016,
    PostScript = 1017,
    Standard = 1018,
    Combined = 1019
}
