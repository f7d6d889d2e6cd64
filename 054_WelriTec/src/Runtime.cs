using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
/// <summary>
/// Member order fixes the COM vtable layout, so methods must not be reordered, added or removed.
/// The GUID is the standard IDataObject interface id, and the runtime matches the native interface
/// by it.
/// </summary>
[System.Runtime.InteropServices.ComImport()]
[System.Runtime.InteropServices.Guid("0000010e-0000-0000-C000-000000000046")]
[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
[CLSCompliant(false)]
internal interface IDataTransferSource {
    /// <summary>
    /// PreserveSig returns the native HRESULT as a uint instead of turning failures into
    /// exceptions. Callers must check the returned code themselves.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	 uint GetData(ref TabStopInfo format,ref TransferMedium medium);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	 uint GetDataHere(ref TabStopInfo format,ref TransferMedium medium);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	 uint QueryGetData(ref TabStopInfo format);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	 uint GetCanonicalFormat(ref TabStopInfo format,ref TabStopInfo result);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	 uint SetData(ref TabStopInfo format,ref TransferMedium medium,int release);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	 uint EnumFormats(uint direction,ref WelriTec.IAdviseSink enumerator);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	 uint Advise(ref TabStopInfo format,uint flags,IntPtr sink,ref uint connection);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	 uint Unadvise(uint connection);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	 uint EnumAdvise(ref IntPtr enumerator);
}
internal enum ViewMode2
{
    Mode0,
    Mode1,
    Mode2,
    Mode3,
}
internal enum ScanState
{
    State0,
    State1,
    State2,
    State3,
}
/// <summary>
/// Only the first value is explicit. Members without an initializer count up by one from the
/// previous member, so inserting a member shifts every later value up to the next explicit one.
/// </summary>
internal enum KeyCode2
{
    Key61440 = 61440,
    Key61441,
    Key61442,
    Key61443,
    Key61444,
    Key61445,
    Key61446,
    Key61447,
    Key61448,
    Key61449,
    Key61450,
    Key61451,
    Key61453 = 61453,
    Key61455 = 61455,
    Key61456,
    Key61457,
    Key61458,
    Key61459,
    Key61460,
    Key61461,
    Key61463 = 61463,
    Key61464,
    Key61466 = 61466,
    Key61467,
    Key61468,
    Key61469,
    Key61470,
    Key61471,
    Key61482 = 61482,
    Key61720 = 61720,
    Key61722 = 61722,
    Key61726 = 61726,
    /// <summary>
    /// Key61726 and Key61725 are both explicit, so their source order does not affect their values.
    /// </summary>
    Key61725 = 61725,
    Key61730 = 61730,
    // The record types RecordReader and SubtitleRecord name (MS-ODRAW OfficeArt recType: BSE 0xF007, blips 0xF018 + MSOBLIPTYPE)
    BlipStoreEntry = Key61447,
    BlipEmf = Key61466,
    BlipWmf = Key61467,
    BlipPict = Key61468,
    BlipJpeg = Key61469,
    BlipPng = Key61470,
    BlipDib = Key61471,
    BlipJpegCmyk = Key61482,
}
internal enum LayoutMode3
{
    Mode0,
    Mode1,
    Mode2,
    Mode3,
    Mode4,
    Mode5,
}
/// <summary>
/// The gaps (5, 8, 11, 17) are left out on purpose by the explicit restarts. Any member added right
/// after an explicit one takes the next number.
/// </summary>
internal enum FontWeightClass
{
    Class1 = 1,
    Class2,
    Class3,
    Class4,
    Class6 = 6,
    Class7,
    Class9 = 9,
    Class10,
    Class12 = 12,
    Class13,
    Class14,
    Class15,
    Class16,
    Class18 = 18,
    Class19,
    Class20,
    Class21,
    Class22,
}
/// <summary>
/// The backing type is uint because members reach 4294967295, which does not fit in int.
/// </summary>
[CLSCompliant(false)]
internal enum ColorMask : uint {
    Mask0,
    Mask1,
    Mask2,
    Mask0FFF = 4095,
    Mask80000000 = 2147483648,
    /// <summary>
    /// These three follow Mask80000000 implicitly and hold 2147483649, 2147483650 and 2147483651.
    /// </summary>
    Mask80000001,
    Mask80000002,
    Mask80000003,
    MaskFFFFFFFF = 4294967295,
    /// <summary>
    /// This shares its value with Mask80000000. Enum.ToString and parsing of that value can report
    /// either name, so compare values, not names.
    /// </summary>
    Mask80000000Alt = 2147483648,
    MaskBFFFFFFF = 3221225471,
}
internal enum ZoomLevel {
    Level0,
    Level1,
    Level2,
    Level3,
    Level4,
}
#if WELRITEC_UNNAMED_CLASSES // IRequestResolver: named by no file; its ResolveRequest is declared nowhere
internal interface IRequestResolver {
    NameHolder Resolve(ResolveRequest request);
}
#endif
internal enum PaintStage {
    Stage0,
    Stage1,
    Stage2,
    Stage3,
    Stage4,
    Stage5,
    Stage10 = 10,
    Stage20 = 20,
}
/// <summary>
/// Every member is a single bit, so values can be combined with | and tested with HasFlag.
/// </summary>
[Flags]
internal enum FeatureFlags {
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 16,
    Bit5 = 32,
    Bit6 = 64,
    Bit7 = 128,
    Bit8 = 256,
    Bit9 = 512,
    Bit16 = 65536,
    Bit18 = 262144,
    Bit19 = 524288,
    Bit20 = 1048576,
    Bit21 = 2097152,
    Bit22 = 4194304,
    Bit23 = 8388608,
    Bit24 = 16777216,
    Bit25 = 33554432,
}
/// <summary>
/// State2 is written explicitly but equals the implicit value anyway. State17 to State23 count up
/// from 16.
/// </summary>
internal enum PageState {
    State0,
    State1,
    State2 = 2,
    State16 = 16,
    State17,
    State18,
    State19,
    State20,
    State21,
    State22,
    State23,
}
internal enum Alignment2 {
    None,
    Inch,
    Centimeter,
    Millimeter,
    Point,
    Pica,
    Pixel,
    Em,
    Ex,
}
internal enum BorderStyle2 {
    Style0,
    Style1,
    Style2,
    Style3,
    Style4,
    Style5,
}
/// <summary>
/// Range1Alt equals Range1, so the two names are interchangeable when compared.
/// </summary>
internal enum PrintRange {
    Range0 = 0,
    Range1 = 1,
    Range2 = 2,
    Range1Alt = 1,
}
internal interface IItemLabelProvider {
    string GetLabel(int index);
    System.Collections.ArrayList GetItems();
    string GetTitle();
}
/// <summary>
/// Only bits 0 to 3 and 16 to 19 are defined here. Other bits have no name in this enum.
/// </summary>
[Flags]
internal enum ExportOptions2 {
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit16 = 65536,
    Bit17 = 131072,
    Bit18 = 262144,
    Bit19 = 524288,
}
/// <summary>
/// Each value is explicit, so member order does not matter. Two pairs repeat a value under a second
/// name: 61955/61956, and 26645/26646 with the Alt names. These compare equal, so a switch over
/// ControlCode cannot list both names of one pair.
/// </summary>
internal enum ControlCode {
    Code17920 = 17920,
    Code50689 = 50689,
    Code9730 = 9730,
    Code9219 = 9219,
    Code9220 = 9220,
    Code9221 = 9221,
    Code9222 = 9222,
    Code9223 = 9223,
    Code9224 = 9224,
    Code9225 = 9225,
    Code9738 = 9738,
    Code17931 = 17931,
    Code9228 = 9228,
    Code50701 = 50701,
    Code33806 = 33806,
    Code33807 = 33807,
    Code17936 = 17936,
    Code33809 = 33809,
    Code25618 = 25618,
    Code42003 = 42003,
    Code42004 = 42004,
    Code50709 = 50709,
    Code9238 = 9238,
    Code9239 = 9239,
    Code33816 = 33816,
    Code33817 = 33817,
    Code33818 = 33818,
    Code9755 = 9755,
    Code17948 = 17948,
    Code17949 = 17949,
    Code17950 = 17950,
    Code17951 = 17951,
    Code17952 = 17952,
    Code17953 = 17953,
    Code17954 = 17954,
    Code9251 = 9251,
    Code25636 = 25636,
    Code25637 = 25637,
    Code25638 = 25638,
    Code25639 = 25639,
    Code25640 = 25640,
    Code26153 = 26153,
    Code50766 = 50766,
    Code50767 = 50767,
    Code50768 = 50768,
    Code50769 = 50769,
    Code9258 = 9258,
    Code17451 = 17451,
    Code17452 = 17452,
    Code17453 = 17453,
    Code33838 = 33838,
    Code33839 = 33839,
    Code9264 = 9264,
    Code9265 = 9265,
    Code50738 = 50738,
    Code9267 = 9267,
    Code9268 = 9268,
    Code9269 = 9269,
    Code9270 = 9270,
    Code9271 = 9271,
    Code9272 = 9272,
    Code17465 = 17465,
    Code17466 = 17466,
    Code9275 = 9275,
    Code50750 = 50750,
    Code50751 = 50751,
    Code9792 = 9792,
    Code9281 = 9281,
    Code9283 = 9283,
    Code9284 = 9284,
    Code50757 = 50757,
    Code26181 = 26181,
    Code26182 = 26182,
    Code9287 = 9287,
    Code9288 = 9288,
    Code2048 = 2048,
    Code2049 = 2049,
    Code2050 = 2050,
    Code27139 = 27139,
    Code18436 = 18436,
    Code26629 = 26629,
    Code2054 = 2054,
    Code18439 = 18439,
    Code59912 = 59912,
    Code27145 = 27145,
    Code2058 = 2058,
    Code18443 = 18443,
    Code10764 = 10764,
    Code26638 = 26638,
    Code10768 = 10768,
    Code18992 = 18992,
    Code51761 = 51761,
    Code10802 = 10802,
    Code10803 = 10803,
    Code10804 = 10804,
    Code2101 = 2101,
    Code2102 = 2102,
    Code2103 = 2103,
    Code2104 = 2104,
    Code2105 = 2105,
    Code2106 = 2106,
    Code2107 = 2107,
    Code2108 = 2108,
    Code19005 = 19005,
    Code10814 = 10814,
    Code59967 = 59967,
    Code34880 = 34880,
    Code19009 = 19009,
    Code10818 = 10818,
    Code26736 = 26736,
    Code19011 = 19011,
    Code10820 = 10820,
    Code18501 = 18501,
    Code10822 = 10822,
    Code51783 = 51783,
    Code10824 = 10824,
    Code51785 = 51785,
    Code51786 = 51786,
    Code18507 = 18507,
    Code51788 = 51788,
    Code19021 = 19021,
    Code18510 = 18510,
    Code19023 = 19023,
    Code19024 = 19024,
    Code19025 = 19025,
    Code18514 = 18514,
    Code10835 = 10835,
    Code2132 = 2132,
    Code2133 = 2133,
    Code2134 = 2134,
    Code51799 = 51799,
    Code2136 = 2136,
    Code10329 = 10329,
    Code2138 = 2138,
    Code2139 = 2139,
    Code2140 = 2140,
    Code2141 = 2141,
    Code19038 = 19038,
    Code18527 = 18527,
    Code19040 = 19040,
    Code19041 = 19041,
    Code51810 = 51810,
    Code18531 = 18531,
    Code26724 = 26724,
    Code26725 = 26725,
    Code18534 = 18534,
    Code18535 = 18535,
    Code2152 = 2152,
    Code18539 = 18539,
    Code18541 = 18541,
    Code18542 = 18542,
    Code10351 = 10351,
    Code11776 = 11776,
    Code52737 = 52737,
    Code27650 = 27650,
    Code27651 = 27651,
    Code27652 = 27652,
    Code27653 = 27653,
    Code12288 = 12288,
    Code12289 = 12289,
    Code53762 = 53762,
    Code61955 = 61955,
    Code61956 = 61956,
    Code12293 = 12293,
    Code12294 = 12294,
    Code20487 = 20487,
    Code20488 = 20488,
    Code12297 = 12297,
    Code12298 = 12298,
    Code20491 = 20491,
    Code36876 = 36876,
    Code12301 = 12301,
    Code12302 = 12302,
    Code45071 = 45071,
    Code45072 = 45072,
    Code12305 = 12305,
    Code12306 = 12306,
    Code12307 = 12307,
    Code12308 = 12308,
    Code20501 = 20501,
    Code36886 = 36886,
    Code45079 = 45079,
    Code45080 = 45080,
    Code12313 = 12313,
    Code12314 = 12314,
    Code20507 = 20507,
    Code20508 = 20508,
    Code12317 = 12317,
    Code12318 = 12318,
    Code45087 = 45087,
    Code45088 = 45088,
    Code45089 = 45089,
    Code45090 = 45090,
    Code36899 = 36899,
    Code36900 = 36900,
    Code45093 = 45093,
    Code20518 = 20518,
    Code53799 = 53799,
    Code12840 = 12840,
    Code12841 = 12841,
    Code12842 = 12842,
    Code28715 = 28715,
    Code28716 = 28716,
    Code28717 = 28717,
    Code28718 = 28718,
    Code21039 = 21039,
    Code28720 = 28720,
    Code36913 = 36913,
    Code20530 = 20530,
    Code20531 = 20531,
    Code28730 = 28730,
    Code12347 = 12347,
    Code12348 = 12348,
    Code12350 = 12350,
    Code20543 = 20543,
    Code20544 = 20544,
    Code20545 = 20545,
    Code20546 = 20546,
    Code53827 = 53827,
    Code28740 = 28740,
    Code21504 = 21504,
    Code21642 = 21642,
    Code38401 = 38401,
    Code38402 = 38402,
    Code13315 = 13315,
    Code13414 = 13414,
    Code13316 = 13316,
    Code54789 = 54789,
    Code54790 = 54790,
    Code37895 = 37895,
    Code54792 = 54792,
    Code54793 = 54793,
    Code29706 = 29706,
    Code22027 = 22027,
    Code21860 = 21860,
    Code29708 = 29708,
    Code54816 = 54816,
    Code30241 = 30241,
    Code22050 = 22050,
    Code30243 = 30243,
    Code22052 = 22052,
    Code22053 = 22053,
    Code54822 = 54822,
    Code30247 = 30247,
    Code30248 = 30248,
    Code30249 = 30249,
    Code54826 = 54826,
    Code54827 = 54827,
    Code54828 = 54828,
    Code25703 = 25703,
    Code51825 = 51825,
    Code50765 = 50765,
    Code54803 = 54803,
    Code54834 = 54834,
    Code54836 = 54836,
    Code0 = 0,
    Code26645 = 26645,
    Code26646 = 26646,
    Code18547 = 18547,
    Code18548 = 18548,
    Code9291 = 9291,
    Code9292 = 9292,
    Code54810 = 54810,
    Code54811 = 54811,
    Code54812 = 54812,
    Code54813 = 54813,
    Code54835 = 54835,
    Code13845 = 13845,
    Code53814 = 53814,
    Code53813 = 53813,
    Code53815 = 53815,
    Code53812 = 53812,
    Code33888 = 33888,
    Code25707 = 25707,
    Code26185 = 26185,
    /// <summary>
    /// This repeats Code61955's value, and Code61956Alt repeats Code61956's.
    /// </summary>
    Code61955Alt = 61955,
    Code61956Alt = 61956,
    Code62996 = 62996,
    Code62999 = 62999,
    Code63000 = 63000,
    Code63073 = 63073,
    Code26743 = 26743,
    Code2165 = 2165,
    Code9313 = 9313,
    Code33886 = 33886,
    Code33885 = 33885,
    Code9307 = 9307,
    Code9308 = 9308,
    Code54887 = 54887,
    Code13837 = 13837,
    Code37902 = 37902,
    Code37903 = 37903,
    Code13413 = 13413,
    Code37919 = 37919,
    Code37904 = 37904,
    Code37918 = 37918,
    Code37905 = 37905,
    Code54802 = 54802,
    Code54806 = 54806,
    Code54897 = 54897,
    Code54796 = 54796,
    Code54899 = 54899,
    Code54896 = 54896,
    Code54880 = 54880,
    Code9314 = 9314,
    Code17496 = 17496,
    Code17497 = 17497,
    Code25701 = 25701,
    Code26196 = 26196,
    Code50771 = 50771,
    Code50796 = 50796,
    Code10361 = 10361,
    Code10886 = 10886,
    Code18568 = 18568,
    Code26645Alt = 26645,
    Code26646Alt = 26646,
    Code26647 = 26647,
    Code26759 = 26759,
    Code2065 = 2065,
    Code26624 = 26624,
    Code2560 = 2560,
    Code10752 = 10752,
    Code26880 = 26880,
    Code51200 = 51200,
    Code27136 = 27136,
    Code18944 = 18944,
    Code43264 = 43264,
    Code43520 = 43520,
    Code43776 = 43776,
    Code54882 = 54882,
    Code51849 = 51849,
    Code10883 = 10883,
    Code9828 = 9828,
    Code50799 = 50799,
    Code13928 = 13928,
    Code9325 = 9325,
    Code12857 = 12857,
    Code17494 = 17494,
    Code17495 = 17495,
    Code17493 = 17493,
}
internal enum HeaderKind {
    Kind0,
    Kind1,
    Kind2,
}
/// <summary>
/// Kind0Alt equals Kind0, which is also the default(RowKind).
/// </summary>
internal enum RowKind {
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind0Alt = 0,
}
internal enum CharCode {
    Char0,
    Char1,
    Char2,
    Char3,
    Char4,
    Char5,
    Char6,
    Char7,
    Char8,
    Char9,
    Char10,
    Char11,
    Char12,
    Char13,
    Char14,
    Char15,
    Char16,
    Char17,
    Char18,
    Char19,
    Char20,
    Char21,
    Char22,
    Char23,
    Char24,
    Char25,
    Char26,
    Char27,
    Char28,
    Char29,
    Char30,
    Char31,
    Char32,
    Char33,
    Char34,
    Char35,
    Char36,
    Char37,
    Char38,
    Char39,
    Char40,
    Char41,
    Char42,
    Char43,
    Char44,
    Char45,
    Char46,
    Char47,
    Char48,
    Char49,
    Char50,
    Char51,
    Char52,
    Char53,
}
internal enum ListStyle2 {
    Style0,
    Style1,
    Style2,
    Style3,
    Style4,
}
/// <summary>
/// The backing type is uint so that the all-ones value 4294967295 can be stored.
/// </summary>
[CLSCompliant(false)]
internal enum HandleFlags : uint {
    HandleFFFFFFFF = 4294967295,
    Handle0 = 0,
    Handle1 = 1,
}
internal enum FieldKind {
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    Kind4,
}
internal enum TabStop {
    Stop0,
    Stop1,
    Stop2,
    Stop3,
    Stop4,
    Stop5,
    Stop6,
    Stop7,
    Stop8,
    Stop9,
    Stop10,
}
/// <summary>
/// The field order and types form the marshalled layout of the medium passed through
/// IDataTransferSource, so changing either breaks native interop. Handle and ReleaseOwner are raw
/// pointers. Nothing in this struct frees them.
/// </summary>
internal struct TransferMedium {
    public Options Kind;
    public IntPtr Handle;
    public IntPtr ReleaseOwner;
}
/// <summary>
/// Flag1 is implicitly 1. Flag3 is 3, which is Flag1 combined with bit 2, so HasFlag(Flag3) is true
/// only when both bits are set. NoneAlt repeats None (0). HasFlag with a zero value is always true.
/// </summary>
[Flags]
internal enum StyleFlags2 {
    None = 0,
    Flag1,
    Flag3 = 3,
    Flag4 = 4,
    Flag8 = 8,
    Flag16 = 16,
    NoneAlt = 0,
    Flag32 = 32,
    Flag64 = 64,
    Flag128 = 128,
}
/// <summary>
/// Kind19 is the only value past 3, with 4 to 18 left unnamed.
/// </summary>
internal enum ImageKind {
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    Kind19 = 19,
}
internal interface ICloneable2 {
    ICloneable2 Clone();
}
internal enum SortOrder2 {
    Order0,
    Order1,
    Order2,
}
/// <summary>
/// The values run 384 to 412 implicitly, then 443 to 447 after the explicit restart.
/// </summary>
internal enum MarginKind {
    Kind384 = 384,
    Kind385,
    Kind386,
    Kind387,
    Kind388,
    Kind389,
    Kind390,
    Kind391,
    Kind392,
    Kind393,
    Kind394,
    Kind395,
    Kind396,
    Kind397,
    Kind398,
    Kind399,
    Kind400,
    Kind401,
    Kind402,
    Kind403,
    Kind404,
    Kind405,
    Kind406,
    Kind407,
    Kind408,
    Kind409,
    Kind410,
    Kind411,
    Kind412,
    Kind443 = 443,
    Kind444,
    Kind445,
    Kind446,
    Kind447,
}
internal enum ShapeKind {
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    // The names the callers give: the drawing a shape table belongs to (ShapeTable reads it as a byte: 0 the
    // main document, 1 the headers), and the destination the RTF reader is in (RtfDocumentReader, its own
    // states, kept apart from those numbers). Its pieces name one state several ways; joined by the twin RtfReader's
    // RtfTableType (.4/.11/.3/.5/.13 <-> RtfReader.4/.13/.3/.6/.15): None (no table, body text), Default (FontTable),
    // Caption (StyleSheet), List (ListTable), ListOverride (ListOverrideTable), Border (ColorTable), BorderSetting (PgpTable).
    Main = Kind0,
    Header = Kind1,
    None = 100,
    Default,
    Root = None,
    Text = None,
    Caption = Default + 1,
    StyleEntry = Default,
    StyleDefinition = Caption,
    List,
    ListLevel = ListOverride,
    ListTable = List,
    ListOverride,
    ListOverrideTable = ListOverride,
    Border,
    BorderSetting,
    NeedGetNextToken = None,
}
internal enum ColumnKind {
    Kind0,
    Kind1,
    Kind2,
}
internal enum ToggleState {
    State0,
    State1,
}
/// <summary>
/// The values run 128 to 139, then 187 to 191.
/// </summary>
internal enum LineCap2 {
    Cap128 = 128,
    Cap129,
    Cap130,
    Cap131,
    Cap132,
    Cap133,
    Cap134,
    Cap135,
    Cap136,
    Cap137,
    Cap138,
    Cap139,
    Cap187 = 187,
    Cap188,
    Cap189,
    Cap190,
    Cap191,
}
internal enum TableKind {
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    Kind4,
    Kind5,
}
[Flags]
internal enum ViewOptions {
    Flag1 = 1,
}
internal interface IShapeMeasurer {
    System.Drawing.SizeF[] Measure(global::ShapeObject[] shapes);
}
/// <summary>
/// Members are listed from high bit to low bit. The values are explicit, so the order has no
/// effect.
/// </summary>
[Flags]
internal enum AnchorFlags {
    Flag8 = 8,
    Flag4 = 4,
    Flag2 = 2,
    Flag1 = 1,
}
#if WELRITEC_UNNAMED_CLASSES // IMergeable: named by no file; its base IDeepCopyable is declared nowhere
/// <summary>
/// IMergeable also requires IDeepCopyable, so every implementer must provide both contracts.
/// </summary>
internal interface IMergeable: IDeepCopyable {
    IMergeable Merge(IMergeable other);
    void Apply(IMergeable other);
}
#endif
/// <summary>
/// There is no zero member, so default(PenStyle) is an unnamed value.
/// </summary>
internal enum PenStyle {
    Style1 = 1,
    Style2,
    Style3,
    Style4,
}
internal enum DashStyle {
    Dash0,
    Dash1,
    Dash2,
    Dash3,
}
/// <summary>
/// Lcid0 is implicitly 0, which is also default(CultureCode). Every other value is explicit, so the
/// listing order carries no meaning.
/// </summary>
internal enum CultureCode {
    Lcid0,
    Lcid1078 = 1078,
    Lcid1052 = 1052,
    Lcid1118 = 1118,
    Lcid5121 = 5121,
    Lcid15361 = 15361,
    Lcid3073 = 3073,
    Lcid2049 = 2049,
    Lcid11265 = 11265,
    Lcid13313 = 13313,
    Lcid12289 = 12289,
    Lcid4097 = 4097,
    Lcid6145 = 6145,
    Lcid8193 = 8193,
    Lcid16385 = 16385,
    Lcid1025 = 1025,
    Lcid10241 = 10241,
    Lcid7169 = 7169,
    Lcid14337 = 14337,
    Lcid9217 = 9217,
    Lcid1067 = 1067,
    Lcid1101 = 1101,
    Lcid2092 = 2092,
    Lcid1068 = 1068,
    Lcid1069 = 1069,
    Lcid1059 = 1059,
    Lcid1093 = 1093,
    Lcid2117 = 2117,
    Lcid8218 = 8218,
    Lcid5146 = 5146,
    Lcid1026 = 1026,
    Lcid1109 = 1109,
    Lcid1027 = 1027,
    Lcid1116 = 1116,
    Lcid3076 = 3076,
    Lcid5124 = 5124,
    Lcid2052 = 2052,
    Lcid4100 = 4100,
    Lcid1028 = 1028,
    Lcid4122 = 4122,
    Lcid1050 = 1050,
    Lcid1029 = 1029,
    Lcid1030 = 1030,
    Lcid1125 = 1125,
    Lcid2067 = 2067,
    Lcid1043 = 1043,
    Lcid1126 = 1126,
    Lcid3081 = 3081,
    Lcid10249 = 10249,
    Lcid4105 = 4105,
    Lcid9225 = 9225,
    Lcid15369 = 15369,
    Lcid16393 = 16393,
    Lcid14345 = 14345,
    Lcid6153 = 6153,
    Lcid8201 = 8201,
    Lcid17417 = 17417,
    Lcid5129 = 5129,
    Lcid13321 = 13321,
    Lcid18441 = 18441,
    Lcid7177 = 7177,
    Lcid11273 = 11273,
    Lcid2057 = 2057,
    Lcid1033 = 1033,
    Lcid12297 = 12297,
    Lcid1061 = 1061,
    Lcid1080 = 1080,
    Lcid1124 = 1124,
    Lcid1035 = 1035,
    Lcid2060 = 2060,
    Lcid11276 = 11276,
    Lcid3084 = 3084,
    Lcid9228 = 9228,
    Lcid12300 = 12300,
    Lcid1036 = 1036,
    Lcid15372 = 15372,
    Lcid5132 = 5132,
    Lcid13324 = 13324,
    Lcid6156 = 6156,
    Lcid14348 = 14348,
    Lcid8204 = 8204,
    Lcid10252 = 10252,
    Lcid4108 = 4108,
    Lcid7180 = 7180,
    Lcid1122 = 1122,
    Lcid1127 = 1127,
    Lcid1084 = 1084,
    Lcid1110 = 1110,
    Lcid1079 = 1079,
    Lcid3079 = 3079,
    Lcid1031 = 1031,
    Lcid5127 = 5127,
    Lcid4103 = 4103,
    Lcid2055 = 2055,
    Lcid1032 = 1032,
    Lcid1140 = 1140,
    Lcid1095 = 1095,
    Lcid1128 = 1128,
    Lcid1141 = 1141,
    Lcid1037 = 1037,
    Lcid1081 = 1081,
    Lcid1038 = 1038,
    Lcid1129 = 1129,
    Lcid1039 = 1039,
    Lcid1136 = 1136,
    Lcid1057 = 1057,
    Lcid1117 = 1117,
    Lcid2141 = 2141,
    Lcid2108 = 2108,
    Lcid1040 = 1040,
    Lcid2064 = 2064,
    Lcid1041 = 1041,
    Lcid1099 = 1099,
    Lcid1137 = 1137,
    Lcid2144 = 2144,
    Lcid1120 = 1120,
    Lcid1087 = 1087,
    Lcid1107 = 1107,
    Lcid1089 = 1089,
    Lcid1111 = 1111,
    Lcid1042 = 1042,
    Lcid1088 = 1088,
    Lcid1108 = 1108,
    Lcid1142 = 1142,
    Lcid1062 = 1062,
    Lcid1063 = 1063,
    Lcid1134 = 1134,
    Lcid1071 = 1071,
    Lcid1086 = 1086,
    Lcid2110 = 2110,
    Lcid1100 = 1100,
    Lcid1082 = 1082,
    Lcid1112 = 1112,
    Lcid1153 = 1153,
    Lcid1146 = 1146,
    Lcid1102 = 1102,
    Lcid1148 = 1148,
    Lcid1104 = 1104,
    Lcid2128 = 2128,
    Lcid1121 = 1121,
    Lcid2145 = 2145,
    Lcid1044 = 1044,
    Lcid2068 = 2068,
    Lcid1096 = 1096,
    Lcid1138 = 1138,
    Lcid1145 = 1145,
    Lcid1123 = 1123,
    Lcid1065 = 1065,
    Lcid1045 = 1045,
    Lcid1046 = 1046,
    Lcid2070 = 2070,
    Lcid1094 = 1094,
    Lcid2118 = 2118,
    Lcid1131 = 1131,
    Lcid2155 = 2155,
    Lcid3179 = 3179,
    Lcid2072 = 2072,
    Lcid1048 = 1048,
    Lcid1047 = 1047,
    Lcid2073 = 2073,
    Lcid1049 = 1049,
    Lcid9275 = 9275,
    Lcid4155 = 4155,
    Lcid5179 = 5179,
    Lcid3131 = 3131,
    Lcid1083 = 1083,
    Lcid2107 = 2107,
    Lcid8251 = 8251,
    Lcid6203 = 6203,
    Lcid7227 = 7227,
    Lcid1103 = 1103,
    Lcid1132 = 1132,
    Lcid7194 = 7194,
    Lcid3098 = 3098,
    Lcid6170 = 6170,
    Lcid2074 = 2074,
    Lcid2137 = 2137,
    Lcid1113 = 1113,
    Lcid1115 = 1115,
    Lcid1051 = 1051,
    Lcid1060 = 1060,
    Lcid1143 = 1143,
    Lcid1070 = 1070,
    Lcid11274 = 11274,
    Lcid16394 = 16394,
    Lcid13322 = 13322,
    Lcid9226 = 9226,
    Lcid5130 = 5130,
    Lcid7178 = 7178,
    Lcid12298 = 12298,
    Lcid17418 = 17418,
    Lcid4106 = 4106,
    Lcid18442 = 18442,
    Lcid2058 = 2058,
    Lcid19466 = 19466,
    Lcid6154 = 6154,
    Lcid15370 = 15370,
    Lcid10250 = 10250,
    Lcid20490 = 20490,
    Lcid3082 = 3082,
    Lcid1034 = 1034,
    Lcid14346 = 14346,
    Lcid8202 = 8202,
    Lcid1072 = 1072,
    Lcid2077 = 2077,
    Lcid1053 = 1053,
    Lcid1114 = 1114,
    Lcid1064 = 1064,
    Lcid1119 = 1119,
    Lcid2143 = 2143,
    Lcid1097 = 1097,
    Lcid1092 = 1092,
    Lcid1098 = 1098,
    Lcid1054 = 1054,
    Lcid2129 = 2129,
    Lcid1105 = 1105,
    Lcid2163 = 2163,
    Lcid1139 = 1139,
    Lcid1073 = 1073,
    Lcid1074 = 1074,
    Lcid1055 = 1055,
    Lcid1090 = 1090,
    Lcid1058 = 1058,
    Lcid1056 = 1056,
    Lcid2115 = 2115,
    Lcid1091 = 1091,
    Lcid1075 = 1075,
    Lcid1066 = 1066,
    Lcid1106 = 1106,
    Lcid1076 = 1076,
    Lcid1144 = 1144,
    Lcid1085 = 1085,
    Lcid1130 = 1130,
    Lcid1077 = 1077,
    Lcid1024 = 1024,
    Lcid127 = 127,
}
internal enum BrushKind {
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind7 = 7,
    Kind8 = 8,
    Kind9 = 9,
}
internal enum GlyphKind {
    Glyph0,
    Glyph1,
    Glyph2,
    Glyph3,
    Glyph4,
    Glyph5,
    Glyph6,
    Glyph7,
    Glyph8,
    Glyph9,
    Glyph10,
    Glyph11,
    Glyph12,
    Glyph13,
    Glyph14,
    Glyph15,
    Glyph16,
}
/// <summary>
/// An implementer must also implement DocElement and ISizeProvider. FitText returns an int count
/// from the given width, text and suffix, and GetMetrics takes an exactness switch alongside
/// CreateMetrics.
/// </summary>
internal interface ITextRenderer: DocElement, ISizeProvider {
    string Text {
        get;
        set;
    }
    void Layout(FontResolver resolver,LayoutBlock node,string text);
    int FitText(FontResolver resolver,double width,string text,string suffix,float x,float y,bool wrap);
    double GetHeight(FontResolver resolver);
    FontMetrics CreateMetrics(FontResolver resolver);
    FontMetrics GetMetrics(FontResolver resolver,bool exact);
}
internal enum FillMode {
    Mode0,
    Mode1,
    Mode2,
    Mode3,
}
internal enum ScaleKind {
    Kind0,
    Kind1,
    Kind2,
}
/// <summary>
/// The gaps at 905, 907, 908, 921, 929 to 932 and others are left unnamed by the explicit restarts.
/// </summary>
internal enum ErrorCode2 {
    Error896 = 896,
    Error897,
    Error898,
    Error899,
    Error900,
    Error901,
    Error902,
    Error903,
    Error904,
    Error906 = 906,
    Error909 = 909,
    Error910,
    Error911,
    Error912,
    Error913,
    Error914,
    Error915,
    Error916,
    Error917,
    Error918,
    Error919,
    Error920,
    Error922 = 922,
    Error923,
    Error924,
    Error925,
    Error926,
    Error927,
    Error928,
    Error933 = 933,
    Error937 = 937,
    Error938,
    Error953 = 953,
    Error954,
    Error955,
    Error956,
    Error957,
    Error958,
    Error959,
}
[Flags]
internal enum ResizeFlags {
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit16 = 65536,
    Bit17 = 131072,
    Bit18 = 262144,
    Bit19 = 524288,
}
internal enum GradientKind {
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
}
/// <summary>
/// Format131075 and Format131076 get their values implicitly after 131074. The Alt members repeat
/// those same two values explicitly, so each pair compares equal.
/// </summary>
internal enum PixelFormat2 {
    Format65537 = 65537,
    Format131074 = 131074,
    Format131075,
    Format131076,
    Format131075Alt = 131075,
    Format131076Alt = 131076,
    Format196611 = 196611,
    Format196612 = 196612,
    Format262148 = 262148,
}
/// <summary>
/// Quality1Alt repeats Quality1. No member is 0, so default(ImageQuality) has no name.
/// </summary>
internal enum ImageQuality {
    Quality1 = 1,
    Quality2,
    Quality3,
    Quality4,
    Quality1Alt = 1,
}
/// <summary>
/// The bits are listed from high to low. Each value is explicit, so the order does not matter.
/// </summary>
[Flags]
internal enum RenderFlags2 {
    Bit15 = 32768,
    Bit14 = 16384,
    Bit13 = 8192,
    Bit12 = 4096,
    Bit11 = 2048,
    Bit10 = 1024,
    Bit9 = 512,
    Bit8 = 256,
    Bit7 = 128,
    Bit6 = 64,
    Bit5 = 32,
    Bit4 = 16,
    Bit3 = 8,
    Bit2 = 4,
    Bit1 = 2,
    Bit0 = 1,
}
internal enum HitTestResult {
    Result0,
    Result1,
    Result2,
}
/// <summary>
/// The values are explicit and not in ascending order, so do not rely on member order for sorting.
/// </summary>
internal enum FontSize2 {
    Size534 = 534,
    Size980 = 980,
    Size1346 = 1346,
    Size1760 = 1760,
    Size1130 = 1130,
    Size1538 = 1538,
    Size1960 = 1960,
}
internal enum PageSize2 {
    Size0,
    Size1,
    Size2,
    Size3,
    Size4,
    Size5,
    Size6,
    Size7,
    Size8,
    Size9,
    Size10,
    Size11,
    Size12,
    Size13,
    Size14,
    Size15,
    Size16,
}
internal enum Orientation {
    Orientation0,
    Orientation1,
    Orientation2,
    Orientation3,
}
internal enum SelectionMode {
    Mode0,
    Mode1,
    Mode2,
    Mode3,
    Mode4,
    Mode5,
    Mode6,
    Mode7,
    Mode8,
    Mode9,
    Mode10,
    Mode11,
    Mode12,
    Mode13,
    Mode14,
    Mode15,
    Mode16,
}
