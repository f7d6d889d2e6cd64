using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
#if WELRITEC_UNNAMED_CLASSES // BufferInfo: named by no file
/// <summary>
/// Without an explicit StructLayout a struct is laid out sequentially, so the order of these fields
/// fixes any marshaled layout. The uint fields are why the type is marked as not CLS-compliant.
/// </summary>
[CLSCompliant(false)]
internal struct BufferInfo {
	public uint Flags;
	public ParagraphSpacingData Owner;
	public byte Kind;
	public PaddingBytes Handle;
	public uint Offset;
	public uint Length;
	public int Width;
	public int Height;
	public int Stride;
	public uint Format;
	public int Left;
	public int Top;
	public uint Right;
	public uint Bottom;
	public uint Capacity;
	public SourceDescriptor Target;
	public int Row;
	public int Column;
	public uint Sequence;
	public uint Checksum;
	public Transform Primary;
	public Transform Secondary;
	public Transform Tertiary;
	public Transform Quaternary;
	public uint Revision;
	public int Depth;
	public int Layer;
	public int Index;
	/// <summary>
	/// IntPtr is 4 bytes in a 32-bit process and 8 in a 64-bit one, so the size of this struct
	/// depends on process bitness.
	/// </summary>
	public IntPtr BaseAddress;
	public IntPtr LimitAddress;
	public IntPtr StartAddress;
	public IntPtr EndAddress;
}
#endif
internal enum ToggleState2 : int {
	Off = 0,
	On = 1,
}
/// <summary>
/// Several of these are not single bits. Value3 equals Value1 | Value2, and Value7 equals Value1 |
/// Value2 | Value4. A set built with | can therefore equal a member it was not built from, and
/// HasFlag(Value3) is true for Value7. Compare with == when a member stands for a whole code.
/// </summary>
[Flags]
internal enum AccessFlags2 : int {
	None = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Value5 = 5,
	Value6 = 6,
	Value7 = 7,
	Value8 = 8,
	Value9 = 9,
	Value10 = 10,
	Value11 = 11,
	Value16 = 16,
	Value17 = 17,
	Value18 = 18,
	Value19 = 19,
	Value20 = 20,
	Value21 = 21,
	Value22 = 22,
	Value23 = 23,
	Value24 = 24,
	Value25 = 25,
	Value26 = 26,
	Value27 = 27,
	Value28 = 28,
	Value29 = 29,
	Value30 = 30,
	Value31 = 31,
	Value32 = 32,
	Value33 = 33,
	Value34 = 34,
	Value35 = 35,
	Value36 = 36,
	Value37 = 37,
	Value38 = 38,
	Value39 = 39,
	Value40 = 40,
	Value41 = 41,
	Value42 = 42,
	Value43 = 43,
	Value44 = 44,
	Value45 = 45,
	Value46 = 46,
	Value47 = 47,
	Value48 = 48,
	Value49 = 49,
	/// <summary>
	/// 32768 (0x8000) and 16384 (0x4000) are the two top bits of a 16-bit word, and 65280 (0xFF00)
	/// is its whole high byte. Masking with Value65280 also keeps both of those bits.
	/// </summary>
	Value32768 = 32768,
	Value16384 = 16384,
	Value65280 = 65280,
}
internal enum Priority3 : int {
	Low = 0,
	Normal = 1,
	High = 2,
}
internal enum Direction3 : int {
	North = 0,
	East = 1,
	South = 2,
	West = 3,
}
internal enum Channel : int {
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Value5 = 5,
	Value6 = 6,
	Value7 = 7,
}
internal enum Alignment5 : int {
	Start = 0,
	Center = 1,
	End = 2,
}
internal enum Mode2 : int {
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
}
[Flags]
internal enum Permissions2 : int {
	Value32 = 32,
	Value16 = 16,
	Value8 = 8,
	Value4 = 4,
	Value2 = 2,
	Value1 = 1,
}
internal struct WindowInfo {
	public int X;
	public int Y;
	public int Z;
	public short Tag;
	public short Kind2;
	public int Extent;
	public uint Color;
	public int MinValue;
	public int MaxValue;
	public int Increment;
	public int Baseline;
}
[Flags]
internal enum LoadOptions : int {
	None = 0,
	Value1 = 1,
	Value4 = 4,
}
internal enum Level10 : int {
	Level0 = 0,
	Level1 = 1,
	Level2 = 2,
	Level3 = 3,
	Level4 = 4,
	Level5 = 5,
	Level6 = 6,
	Level7 = 7,
}
/// <summary>
/// No member is 0, yet default(SearchOptions) and any unset field hold 0, which matches no name
/// here.
/// </summary>
internal enum SearchOptions : int {
	Value1 = 1,
	Value2 = 2,
	Value4 = 4,
}
internal interface IResolver {

	Layout2 Resolve(string name);
}
/// <summary>
/// No member is 0, so an unset Quality holds a value with no name.
/// </summary>
internal enum Quality : int {
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
}
/// <summary>
/// From Option11 on, getter and setter numbers drift apart (SetOption11 follows Option12), so do
/// not match a setter to a getter by its number. Option11, Option14, Option25, Weight and Priority2
/// have no setter here.
/// </summary>
internal interface ISettings : WelriTec.CellFormat2 {
	[System.Runtime.CompilerServices.SpecialName]
	bool Option0();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption0(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option1();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption1(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option2();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption2(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option3();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption3(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option4();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption4(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option5();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption5(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option6();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption6(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option7();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption7(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option8();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption8(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option9();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption9(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option10();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption10(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	float Option11();

	[System.Runtime.CompilerServices.SpecialName]
	bool Option12();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption11(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option13();

	[System.Runtime.CompilerServices.SpecialName]
	LayoutMode2 Option14();

	[System.Runtime.CompilerServices.SpecialName]
	bool Option15();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption12(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option16();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption13(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option17();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption14(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option18();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption15(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option19();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption16(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option20();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption17(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option21();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption18(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option22();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption19(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option23();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption20(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool Option24();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption21(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	double Option25();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsCollapsed();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption22(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsWritable();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption23(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsSynchronized();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption24(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	float Weight();

	[System.Runtime.CompilerServices.SpecialName]
	int Priority2();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsSigned();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOption25(bool value);
}
/// <summary>
/// These values are the Windows GDI character-set identifiers. For example, 128 is Shift-JIS, 204
/// is Russian and 255 is OEM. They must match GDI, so none may be renumbered. All of them fit in a
/// byte.
/// </summary>
internal enum ErrorCode4 : int {
	Ansi = 0,
	Default = 1,
	Symbol = 2,
	Mac = 77,
	ShiftJis = 128,
	Hangul = 129,
	Johab = 130,
	Gb2312 = 134,
	Big5 = 136,
	Greek = 161,
	Turkish = 162,
	Vietnamese = 163,
	Hebrew = 177,
	Arabic = 178,
	Baltic = 186,
	Russian = 204,
	Thai = 222,
	EastEurope = 238,
	Oem = 255,
}
internal enum Phase2 : int {
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
}
/// <summary>
/// There is no 0 member, so the empty set has no name; compare against 0 directly.
/// </summary>
[Flags]
internal enum Capabilities : int {
	Value1 = 1,
	Value2 = 2,
	Value4 = 4,
	Value8 = 8,
}
[Flags]
internal enum Trigger2 : int {
	Value2 = 2,
	Value1 = 1,
}
internal enum State : int {
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
}
// The kind of a CssValue (CssValue.cs); no number of it is read. Order as StyleValue's twin enum ValueKind3.
internal enum Rotation2 : int {
	Keyword = 0,
	QuotedString = 1,
	Number = 2,
	Length = 3,
	Percent = 4,
	Color = 5,
	List = 6,
	CommaList = 7,
}
/// <summary>
/// The GUID is the COM interface identifier of ILockBytes, the byte-array layer under structured
/// storage. COM reaches methods by vtable slot, not by name, so these seven must keep this order
/// and these signatures. Inserting or moving one shifts every slot after it.
/// </summary>
[Guid("0000000a-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[CLSCompliant(false)]
internal interface INativeStream {

	[PreserveSig]
	int ReadAt(ulong offset,[MarshalAs(UnmanagedType.LPArray)] byte[] buffer,uint count,out uint read);

	[PreserveSig]
	int Write(ulong offset,[MarshalAs(UnmanagedType.LPArray)] byte[] buffer,uint count,out uint written);

	[PreserveSig]
	int Flush();

	[PreserveSig]
	int SetSize(ulong size);

	[PreserveSig]
	int LockRegion(ulong offset,ulong length,uint lockType);

	[PreserveSig]
	int WriteAt(ulong offset,ulong length,uint lockType);

	[PreserveSig]
	int Stat(out StorageStatistics statistics,uint flags);
}
internal enum Stage2 : int {
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
}
internal enum Source : int {
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
}
internal enum Flags2 : int {
	Value8 = 8,
	Value4 = 4,
	Value2 = 2,
	Value1 = 1,
}
/// <summary>
/// The GUID is the COM identifier of IEnumSTATSTG, the enumerator over the elements of a compound
/// file. Next, Skip, Reset and Clone are in the standard COM enumerator slot order, which must
/// stay.
/// </summary>
[Guid("0000000d-0000-0000-C000-000000000046")]
[CLSCompliant(false)]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface INativeItem {

	/// <summary>
	/// statistics is a single struct passed by reference, so one call can hand back at most one
	/// element. Callers loop while fetched is nonzero.
	/// </summary>
	[PreserveSig]
	int Next(uint count,ref StorageStatistics statistics,ref uint fetched);

	int Skip(uint count);

	int Reset();

	int Clone(ref INativeItem clone);
}
// A second rendering of the layout container interface (only its indexer, as Item, which no file calls); the built one is
// InternalInterfaces.cs's (Count, this[], IndexOf: the members its callers and its implementer CollectionSlice use).
#if WELRITEC_GLOBAL_IINDEXEDCOLLECTION_COPY
/// <summary>
/// DefaultMember names Item by string. Renaming Item without changing the attribute leaves
/// late-bound callers, which use the default member, without a target.
/// </summary>
[DefaultMember("Item")]
internal interface IIndexedCollection : IHasIdentity {
	[System.Runtime.CompilerServices.SpecialName]
	IHasIdentity Item(int index);
}
#endif
internal enum Step : int {
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Value5 = 5,
	Value6 = 6,
	Value7 = 7,
	Value8 = 8,
	Value9 = 9,
	Value10 = 10,
	Value11 = 11,
	Value12 = 12,
	Value13 = 13,
	Value14 = 14,
}
/// <summary>
/// Value16383 is 0x3FFF, every bit below 16384. Together with Value32768 (0x8000) and Value16384
/// (0x4000) it splits a 16-bit word into two flag bits and a 14-bit field. Example: 0xC005 &amp;
/// Value16383 is 5.
/// </summary>
[Flags]
internal enum Mask : int {
	Value32768 = 32768,
	Value16384 = 16384,
	Value16383 = 16383,
}
/// <summary>
/// Members are not in numeric order; for instance, 61955 sits among the 12000s. Enum.GetValues
/// returns them sorted by value, not in declaration order, so nothing may rely on declaration
/// position.
/// </summary>
internal enum StatusCode : int {
	Value0 = 0,
	Value2048 = 2048,
	Value2049 = 2049,
	Value2050 = 2050,
	Value2054 = 2054,
	Value2058 = 2058,
	Value2065 = 2065,
	Value2072 = 2072,
	Value2101 = 2101,
	Value2102 = 2102,
	Value2103 = 2103,
	Value2104 = 2104,
	Value2105 = 2105,
	Value2106 = 2106,
	Value2107 = 2107,
	Value2108 = 2108,
	Value2132 = 2132,
	Value2133 = 2133,
	Value2134 = 2134,
	Value2136 = 2136,
	Value2138 = 2138,
	Value2139 = 2139,
	Value2140 = 2140,
	Value2141 = 2141,
	Value2152 = 2152,
	Value2165 = 2165,
	Value2178 = 2178,
	Value9219 = 9219,
	Value9220 = 9220,
	Value9221 = 9221,
	Value9222 = 9222,
	Value9223 = 9223,
	Value9224 = 9224,
	Value9225 = 9225,
	Value9228 = 9228,
	Value9238 = 9238,
	Value9239 = 9239,
	Value9251 = 9251,
	Value9258 = 9258,
	Value9264 = 9264,
	Value9265 = 9265,
	Value9267 = 9267,
	Value9268 = 9268,
	Value9269 = 9269,
	Value9270 = 9270,
	Value9271 = 9271,
	Value9272 = 9272,
	Value9275 = 9275,
	Value9281 = 9281,
	Value9283 = 9283,
	Value9284 = 9284,
	Value9287 = 9287,
	Value9288 = 9288,
	Value9291 = 9291,
	Value9292 = 9292,
	Value9307 = 9307,
	Value9308 = 9308,
	Value9313 = 9313,
	Value9314 = 9314,
	Value9325 = 9325,
	Value9326 = 9326,
	Value9727 = 9727,
	Value9730 = 9730,
	Value9738 = 9738,
	Value9755 = 9755,
	Value9792 = 9792,
	Value9828 = 9828,
	Value10329 = 10329,
	Value10351 = 10351,
	Value10361 = 10361,
	Value10764 = 10764,
	Value10768 = 10768,
	Value10802 = 10802,
	Value10803 = 10803,
	Value10804 = 10804,
	Value10814 = 10814,
	Value10818 = 10818,
	Value10820 = 10820,
	Value10822 = 10822,
	Value10824 = 10824,
	Value10835 = 10835,
	Value10883 = 10883,
	Value10886 = 10886,
	Value10896 = 10896,
	Value11776 = 11776,
	Value12288 = 12288,
	Value12289 = 12289,
	Value61955 = 61955,
	Value61956 = 61956,
	Value12293 = 12293,
	Value12294 = 12294,
	Value20487 = 20487,
	Value20488 = 20488,
	Value12297 = 12297,
	Value12298 = 12298,
	Value20491 = 20491,
	Value36876 = 36876,
	Value12301 = 12301,
	Value12302 = 12302,
	Value12305 = 12305,
	Value12306 = 12306,
	Value12307 = 12307,
	Value12308 = 12308,
	Value20501 = 20501,
	Value36886 = 36886,
	Value45079 = 45079,
	Value45080 = 45080,
	Value12313 = 12313,
	Value12314 = 12314,
	Value20507 = 20507,
	Value20508 = 20508,
	Value28740 = 28740,
	Value12317 = 12317,
	Value45087 = 45087,
	Value45088 = 45088,
	Value45089 = 45089,
	Value45090 = 45090,
	Value36899 = 36899,
	Value36900 = 36900,
	Value45093 = 45093,
	Value20518 = 20518,
	Value12840 = 12840,
	Value12842 = 12842,
	Value28715 = 28715,
	Value28716 = 28716,
	Value28717 = 28717,
	Value28718 = 28718,
	Value21039 = 21039,
	Value28720 = 28720,
	Value36913 = 36913,
	Value20530 = 20530,
	Value20531 = 20531,
	Value53812 = 53812,
	Value53813 = 53813,
	Value53814 = 53814,
	Value53815 = 53815,
	Value12857 = 12857,
	Value28730 = 28730,
	Value12347 = 12347,
	Value12348 = 12348,
	Value12350 = 12350,
	Value20543 = 20543,
	Value20544 = 20544,
	Value20545 = 20545,
	Value20546 = 20546,
	Value53827 = 53827,
	Value13315 = 13315,
	Value13316 = 13316,
	Value13837 = 13837,
	Value13413 = 13413,
	Value13845 = 13845,
	Value13414 = 13414,
	Value13928 = 13928,
	Value17961 = 17961,
	Value17448 = 17448,
	Value17446 = 17446,
	Value17445 = 17445,
	Value17447 = 17447,
	Value17444 = 17444,
	Value17451 = 17451,
	Value17452 = 17452,
	Value17453 = 17453,
	Value17465 = 17465,
	Value17466 = 17466,
	Value17496 = 17496,
	Value17497 = 17497,
	Value17512 = 17512,
	Value17920 = 17920,
	Value17931 = 17931,
	Value18015 = 18015,
	Value17936 = 17936,
	Value17948 = 17948,
	Value17949 = 17949,
	Value17950 = 17950,
	Value17951 = 17951,
	Value17952 = 17952,
	Value17953 = 17953,
	Value17954 = 17954,
	Value18436 = 18436,
	Value18439 = 18439,
	Value18443 = 18443,
	Value18501 = 18501,
	Value18507 = 18507,
	Value18510 = 18510,
	Value18514 = 18514,
	Value18527 = 18527,
	Value18531 = 18531,
	Value18534 = 18534,
	Value18535 = 18535,
	Value18539 = 18539,
	Value18541 = 18541,
	Value18542 = 18542,
	Value18547 = 18547,
	Value18548 = 18548,
	Value18568 = 18568,
	Value18992 = 18992,
	Value19005 = 19005,
	Value19009 = 19009,
	Value19011 = 19011,
	Value19021 = 19021,
	Value19023 = 19023,
	Value19024 = 19024,
	Value19025 = 19025,
	Value19038 = 19038,
	Value19040 = 19040,
	Value19041 = 19041,
	Value21504 = 21504,
	Value21642 = 21642,
	Value22027 = 22027,
	Value22050 = 22050,
	Value22052 = 22052,
	Value22053 = 22053,
	Value22116 = 22116,
	Value25618 = 25618,
	Value25636 = 25636,
	Value25637 = 25637,
	Value25638 = 25638,
	Value25639 = 25639,
	Value25640 = 25640,
	Value25701 = 25701,
	Value25703 = 25703,
	Value25707 = 25707,
	Value26153 = 26153,
	Value26182 = 26182,
	Value26185 = 26185,
	Value26186 = 26186,
	Value26196 = 26196,
	Value26629 = 26629,
	Value26638 = 26638,
	Value26645 = 26645,
	Value26646 = 26646,
	Value26647 = 26647,
	Value26724 = 26724,
	Value26725 = 26725,
	Value26736 = 26736,
	Value26743 = 26743,
	Value26759 = 26759,
	Value27139 = 27139,
	Value27145 = 27145,
	Value27650 = 27650,
	Value27651 = 27651,
	Value27652 = 27652,
	Value27653 = 27653,
	Value29706 = 29706,
	Value29708 = 29708,
	Value29801 = 29801,
	Value29817 = 29817,
	Value30241 = 30241,
	Value30243 = 30243,
	Value30247 = 30247,
	Value30248 = 30248,
	Value30249 = 30249,
	Value33806 = 33806,
	Value33885 = 33885,
	Value33807 = 33807,
	Value33886 = 33886,
	Value33809 = 33809,
	Value33888 = 33888,
	Value17494 = 17494,
	Value17495 = 17495,
	Value17493 = 17493,
	Value33816 = 33816,
	Value33817 = 33817,
	Value33818 = 33818,
	Value33838 = 33838,
	Value33839 = 33839,
	Value34880 = 34880,
	Value37895 = 37895,
	Value37902 = 37902,
	Value37903 = 37903,
	Value37904 = 37904,
	Value37905 = 37905,
	Value37918 = 37918,
	Value37919 = 37919,
	Value38401 = 38401,
	Value38402 = 38402,
	Value42003 = 42003,
	Value42004 = 42004,
	Value42090 = 42090,
	Value50689 = 50689,
	Value50701 = 50701,
	Value50709 = 50709,
	Value50738 = 50738,
	Value50750 = 50750,
	Value50751 = 50751,
	Value50757 = 50757,
	Value50766 = 50766,
	Value50765 = 50765,
	Value50767 = 50767,
	Value50768 = 50768,
	Value50769 = 50769,
	Value50770 = 50770,
	Value50771 = 50771,
	Value50790 = 50790,
	Value50793 = 50793,
	Value50796 = 50796,
	Value50799 = 50799,
	Value9328 = 9328,
	Value51226 = 51226,
	Value51761 = 51761,
	Value51783 = 51783,
	Value51785 = 51785,
	Value51786 = 51786,
	Value51788 = 51788,
	Value51799 = 51799,
	Value51810 = 51810,
	Value51825 = 51825,
	Value51826 = 51826,
	Value51832 = 51832,
	Value51849 = 51849,
	Value52737 = 52737,
	Value54789 = 54789,
	Value54790 = 54790,
	Value54792 = 54792,
	Value54793 = 54793,
	Value54796 = 54796,
	Value54802 = 54802,
	Value54803 = 54803,
	Value54806 = 54806,
	Value54810 = 54810,
	Value54811 = 54811,
	Value54812 = 54812,
	Value54813 = 54813,
	Value54816 = 54816,
	Value54822 = 54822,
	Value54826 = 54826,
	Value54827 = 54827,
	Value54828 = 54828,
	Value54831 = 54831,
	Value54834 = 54834,
	Value54835 = 54835,
	Value54836 = 54836,
	Value54880 = 54880,
	Value54882 = 54882,
	Value54887 = 54887,
	Value54896 = 54896,
	Value54897 = 54897,
	Value54898 = 54898,
	Value59912 = 59912,
	Value59967 = 59967,
	Value62996 = 62996,
	Value62999 = 62999,
	Value63000 = 63000,
	Value63073 = 63073,
	Value22074 = 22074,
	Value54890 = 54890,
	Value54919 = 54919,
	Value13448 = 13448,
	Value13449 = 13449,
	Value54917 = 54917,
	Value54918 = 54918,
	Value54399 = 54399,
	Value54912 = 54912,
	Value54913 = 54913,
	Value54914 = 54914,
	Value54837 = 54837,
	Value54915 = 54915,
	Value54916 = 54916,
	Value13436 = 13436,
	Value51845 = 51845,
	Value63030 = 63030,
	Value54841 = 54841,
	Value54850 = 54850,
}
internal interface IReader : IDisposable {

	IReader Open(string name);

	IReader GetStorage(string name);

	void Close(string name);

	bool Exists(string name);

	[System.Runtime.CompilerServices.SpecialName]
	string[] Names();

	[System.Runtime.CompilerServices.SpecialName]
	string[] Paths();

	[System.Runtime.CompilerServices.SpecialName]
	string Name();

	bool ContainsStream(string name);

	NamedStream GetStream(string name);

	NamedStream CreateStream(string name);

	void CopyFrom(IReader source);
}
[Flags]
internal enum Features : int {
	Value1 = 1,
	Value2 = 2,
	Value4 = 4,
	Value8 = 8,
	Value16 = 16,
	Value32 = 32,
	Value64 = 64,
	Value128 = 128,
	Value256 = 256,
	Value512 = 512,
	Value65536 = 65536,
	Value262144 = 262144,
	Value524288 = 524288,
	Value1048576 = 1048576,
	Value2097152 = 2097152,
	Value4194304 = 4194304,
	Value8388608 = 8388608,
	Value16777216 = 16777216,
	Value33554432 = 33554432,
}
[Flags]
internal enum Options2 : int {
	None = 0,
	Value1 = 1,
	Value2 = 2,
	Value4 = 4,
	Value8 = 8,
	Value16 = 16,
	Value32 = 32,
	Value64 = 64,
	Value128 = 128,
	Value256 = 256,
	Value512 = 512,
	Value1024 = 1024,
	Value2048 = 2048,
	Value4096 = 4096,
	Value8192 = 8192,
	Value16384 = 16384,
	Value32768 = 32768,
}
[Flags]
internal enum Scope2 : int {
	None = 0,
	Value1 = 1,
	Value2 = 2,
	Value4 = 4,
	Value8 = 8,
}
/// <summary>
/// Value3 is Value1 | Value2, not a bit of its own, so HasFlag(Value3) is true only when both are
/// set.
/// </summary>
[Flags]
internal enum Access2 : int {
	None = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Value8 = 8,
}
/// <summary>
/// Default is a second name for 0, the same value as Value0. A switch may list only one of them,
/// and ToString on 0 may return either name.
/// </summary>
internal enum Tone : int {
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Default = 0,
}
/// <summary>
/// HighBit is int.MinValue (0x80000000), the sign bit. Any value with it set is negative, so test
/// it with (x &amp; HighBit) != 0 rather than by comparing with zero.
/// </summary>
[Flags]
internal enum Sign2 : int {
	HighBit = -2147483648,
}
internal enum Switch : int {
	Off = 0,
	On = 1,
}
[Flags]
internal enum Capability2 : int {
	Value1 = 1,
	Value2 = 2,
	Value4 = 4,
	Value8 = 8,
	Value65536 = 65536,
	Value131072 = 131072,
	Value262144 = 262144,
	Value524288 = 524288,
}
/// <summary>
/// Default is the same value as Value2 (2), not 0. So default(Slot) is Value0, not Default, and a
/// switch may list only one of Default and Value2.
/// </summary>
internal enum Slot : int {
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Default = 2,
}
internal interface IBounds {
	[System.Runtime.CompilerServices.SpecialName]
	RectangleF Bounds();
}
#if WELRITEC_UNNAMED_CLASSES // INativeView: repeat of the built IObjectEnumerator.cs (the property-set enumerator, same IID 0000013b); its ICookie is IStatStorage there
/// <summary>
/// Next, Skip, Reset and Clone follow the COM enumerator slot order, and native calls bind by slot,
/// so the order must stay. item receives one ICookie, so each Next call yields at most one.
/// </summary>
[CLSCompliant(false)]
[Guid("0000013b-0000-0000-c000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface INativeView {

	void Next(uint count,out ICookie item,out uint fetched);

	void Skip(uint count);

	void Reset();

	void Clone(out INativeView clone);
}
#endif
internal enum Group2 : int {
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
}
internal interface IContentSource {
	[System.Runtime.CompilerServices.SpecialName]
	ArgumentSpec Argument();
}
internal enum Stance2 : int {
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Value5 = 5,
	Value6 = 6,
}
#if WELRITEC_UNNAMED_CLASSES // IComparable2: named by no file (its base IDeepCopyable is declared nowhere)
internal interface IComparable2 : IDeepCopyable {

	IComparable2 Merge(IComparable2 other);

	void Assign(IComparable2 other);
}
#endif
/// <summary>
/// Every value is 0 or a negative multiple of 4, stepping down from 0 to -16.
/// </summary>
internal enum Offset : int {
	None = 0,
	Minus4 = -4,
	Minus8 = -8,
	Minus12 = -12,
	Minus16 = -16,
}
/// <summary>
/// Value3 and Value7 are ready-made unions: 3 is Value1 | Value2 and 7 is all three low bits.
/// </summary>
[Flags]
internal enum Attributes3 : int {
	None = 0,
	Value1 = 1,
	Value2 = 2,
	Value4 = 4,
	Value3 = 3,
	Value7 = 7,
}
internal enum Lighting : int {
	Value0 = 0,
	Value1 = 1,
}
internal enum Toggle : int {
	Off = 0,
	On = 1,
}
internal enum Limit : int {
	Minus1 = -1,
	Value4 = 4,
}
internal enum Align : int {
	Start = 0,
	Center = 1,
	End = 2,
}
internal enum Code2 : int {
	Value1343 = 1343,
}
#if WELRITEC_UNNAMED_CLASSES // Spacing -1..29: no file names its members; the Spacing callers name is the struct in PathData.cs (Left/Top/Right/Bottom, the picture fill stretch rectangle)
/// <summary>
/// Minus1 sits below the 0 to 29 run, so a range check on this type must allow -1.
/// </summary>
internal enum Spacing : int {
	Minus1 = -1,
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Value5 = 5,
	Value6 = 6,
	Value7 = 7,
	Value8 = 8,
	Value9 = 9,
	Value10 = 10,
	Value11 = 11,
	Value12 = 12,
	Value13 = 13,
	Value14 = 14,
	Value15 = 15,
	Value16 = 16,
	Value17 = 17,
	Value18 = 18,
	Value19 = 19,
	Value20 = 20,
	Value21 = 21,
	Value22 = 22,
	Value23 = 23,
	Value24 = 24,
	Value25 = 25,
	Value26 = 26,
	Value27 = 27,
	Value28 = 28,
	Value29 = 29,
}
#endif
#if WELRITEC_UNNAMED_CLASSES // IRegion: named only by out files (BookmarkTextFitter, ParagraphFrameLayout, BodyLayoutPass, TableRowLayout); its LayoutContext2 is declared nowhere
internal interface IRegion {
	[System.Runtime.CompilerServices.SpecialName]
	FontResolver Resolver();

	[System.Runtime.CompilerServices.SpecialName]
	RectangleF Area();

	[System.Runtime.CompilerServices.SpecialName]
	void SetBounds(RectangleF bounds);

	[System.Runtime.CompilerServices.SpecialName]
	LayoutContext2 Parent();

	[System.Runtime.CompilerServices.SpecialName]
	int Level();

	void Add(LayoutBlock node);
}
#endif
/// <summary>
/// These values overlap in bits: 3 lies within 7, 7 within 31, and 22 and 30 within 31. HasFlag on
/// a combined value therefore reports every member whose bits happen to be covered.
/// </summary>
[Flags]
internal enum Weight2 : int {
	None = 0,
	Value3 = 3,
	Value7 = 7,
	Value8 = 8,
	Value11 = 11,
	Value12 = 12,
	Value22 = 22,
	Value30 = 30,
	Value31 = 31,
	Value64 = 64,
	Value4096 = 4096,
}
internal enum Pattern : int {
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value4 = 4,
	Value8 = 8,
	Value16 = 16,
	Value1073741827 = 1073741827,
}
internal enum Category3 : int {
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Value5 = 5,
	Value6 = 6,
	Value7 = 7,
	Value8 = 8,
	Value9 = 9,
	Value10 = 10,
	Value11 = 11,
	Value12 = 12,
	Value13 = 13,
	Value14 = 14,
	Value15 = 15,
	Value16 = 16,
}
internal enum Direction22 : int {
	Value0 = 0,
	Value1 = 1,
}
internal enum Repeat : int {
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Value5 = 5,
}
internal interface IProvider {
	[System.Runtime.CompilerServices.SpecialName]
	ChunkOptions Options();
}
internal interface IVariant {

	[System.Runtime.CompilerServices.SpecialName]
	object Value();

	[System.Runtime.CompilerServices.SpecialName]
	VarEnum VarType();

	[System.Runtime.CompilerServices.SpecialName]
	string Text();

	[System.Runtime.CompilerServices.SpecialName]
	int Length();
}
/// <summary>
/// Default equals Value1, while default(Selection) is 0, which is Value0.
/// </summary>
internal enum Selection : int {
	Value0 = 0,
	Value1 = 1,
	Default = 1,
}
internal enum Mapping : int {
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
}
internal interface IStorage {

	object Get(int index);

	[System.Runtime.CompilerServices.SpecialName]
	int Count();

	void Lookup(int index,out int key,out object value);

	object Fetch(int index);

	object Read2(int index);

	void Set(int index,object value);

	void Remove(int index);

	void Clear();
}
[Flags]
internal enum Rights : int {
	Value1 = 1,
	Value2 = 2,
	Value4 = 4,
	Value8 = 8,
	Value16 = 16,
	Value32 = 32,
	Value64 = 64,
	Value128 = 128,
	Value256 = 256,
	Value65536 = 65536,
	Value131072 = 131072,
	Value262144 = 262144,
	Value524288 = 524288,
	Value1048576 = 1048576,
	Value2097152 = 2097152,
	Value4194304 = 4194304,
	Value8388608 = 8388608,
	Value16777216 = 16777216,
}
