// Written from its callers (PageSetup2 and RecordParser read and write it as the MS-XLS SETUP iErrors code,
// 0 displayed, 1 blank, 2 dashes, 3 #N/A, by explicit switches; EnumTextConverter2.Parse/FormatAnchorMode turn it to and
// from the xlsx printErrors text under the numbered names General/Left/Center/Right): how cell errors print. Values: the
// xlsx readers and writers take (HAlign)2 = Center as the default, which is Displayed (ECMA-376 ST_PrintError default),
// so the four kinds stand in the alphabetical order blank, dash, displayed, NA; XlsIO.Wpf's SETUP writer confirms it
// (const_0 -> iErrors 1, const_1 -> 2, const_2 -> 0, const_3 -> 3).
internal enum HAlign
{
    General = 0,
    Left = 1,
    Center = 2,
    Right = 3,
    Blank = General,
    Dash = Left,
    Dashes = Dash,
    Displayed = Center,
    NotAvailable = Right,
    const_0 = Blank,
    const_1 = Dash,
    const_2 = Displayed,
    const_3 = NotAvailable
}
