#if WELRITEC_UNNAMED_ENUM_COPIES // ToggleState Zero/One: placeholder repeat of Runtime.cs ToggleState (State0/State1), which is built
internal enum ToggleState
{
	Zero,
	One
}
#endif
#if WELRITEC_UNNAMED_ENUM_COPIES // ColorMode Zero..Three: the note-separator kind of NoteSeparator.cs (out: named by no built file); Enums.cs ColorMode (the picture colour mode) is built
internal enum ColorMode
{
	Zero,
	One,
	Two,
	Three
}
#endif
#if WELRITEC_UNNAMED_ENUM_COPIES // SwitchState and ZoomLevel: placeholder repeats of ICharacterFormatOwner.cs SwitchState (Off/On) and Runtime.cs ZoomLevel (Level0..Level4; AttributeConverter2 casts up to 4), which are built
internal enum SwitchState
{
	Zero,
	One
}
internal enum ZoomLevel
{
	Zero,
	One,
	Two,
	Three
}
#endif
internal enum SortOrder
{
	Zero,
	One,
	Two,
	Three,
	Four
}
internal enum AlignMode
{
	Zero,
	One,
	Two,
	Three
}
internal enum ErrorCode
{
	Zero,
	One,
	Two,
	Three,
	Four,
	Five
}
#if WELRITEC_UNNAMED_ENUM_COPIES // PriorityLevel Zero..Four: placeholder repeat of ICharacterFormatOwner.cs PriorityLevel (Priority0 = 1 ...), which is built
internal enum PriorityLevel
{
	Zero,
	One,
	Two,
	Three,
	Four
}
#endif
internal enum SeverityLevel
{
	One = 1,
	Two,
	Three,
	/// <summary>
	/// TwoAgain is assigned 2, so it equals Two; Three stays 3 and no member is 0, so
	/// default(SeverityLevel) has no named member.
	/// </summary>
	TwoAgain = 2
}
internal enum DisplayMode
{
	Zero,
	One,
	Two,
	Three
}
#if WELRITEC_UNNAMED_ENUM_COPIES // ViewMode Zero..Three: placeholder repeat of Enums.cs ViewMode (None/Print/Outline/Master/Normal/Web), which is built; no member named by any file
internal enum ViewMode
{
	Zero,
	One,
	Two,
	Three
}
#endif
internal enum RenderQuality
{
	Zero,
	One,
	Two,
	Three,
	Four
}
internal enum ConnectionState
{
	Zero,
	One,
	Two,
	Three,
	Four,
	Five
}
internal enum PaymentMethod
{
	Zero,
	One,
	Two,
	Three,
	Four
}
internal enum DirectionKind
{
	Zero,
	One,
	Two,
	Three
}
internal enum ShippingSpeed
{
	Zero,
	One,
	Two
}
internal enum WeekDay
{
	Zero,
	One,
	Two,
	Three,
	Four,
	Five,
	Six
}
internal enum LogLevel
{
	Zero,
	One,
	Two,
	Three,
	Four,
	Five
}
internal enum TextAlignment3
{
	Zero,
	One,
	Two
}
internal enum ExitStatus
{
	Zero,
	One,
	Two,
	/// <summary>
	/// Four is set to 4, so no member has the value 3.
	/// </summary>
	Four = 4,
	/// <summary>
	/// Unset is assigned 0 and aliases Zero; Enum.ToString and parsing treat the two as one value.
	/// </summary>
	Unset = 0
}
internal enum ScreenSize
{
	Zero,
	One,
	Two,
	Three,
	// The web target screen sizes (ECMA-376 ST_TargetScreenSz, w:targetScreenSz; WebSettings' name table), fresh values.
	Size544x376,
	Size640x480,
	Size720x512,
	Size800x600,
	Size1024x768,
	Size1152x882,
	Size1152x900,
	Size1280x1024,
	Size1600x1200,
	Size1800x1440,
	Size1920x1200
}
internal enum FilterMode
{
	Zero,
	One
}
internal enum CacheTier
{
	Zero,
	One,
	Two,
	Three,
	Four,
	Five
}
internal enum AudioChannel
{
	Zero,
	One,
	Two,
	Three,
	Four
}
internal enum PageSide
{
	/// <summary>
	/// Numbering starts at 5 and Six is 6; default(PageSide) is 0, which matches no member.
	/// </summary>
	Five = 5,
	Six
}
internal enum VisibilityMode
{
	Zero,
	One
}
internal enum ThemeStyle
{
	Zero,
	One,
	Two,
	Three
}
#if WELRITEC_UNNAMED_ENUM_COPIES // BorderStyle2 Zero..Three: placeholder repeat of Runtime.cs BorderStyle2 (Style0..Style5); no built file names it (ShapeImporter.StyleEntries's gradient stops are BorderStyle4)
internal enum BorderStyle2
{
	Zero,
	One,
	Two,
	Three
}
#endif
internal enum CursorMode
{
	Zero,
	One
}
#if WELRITEC_UNNAMED_ENUM_COPIES // StatusCode: placeholder repeat of global.cs StatusCode; no file names its members
internal enum StatusCode
{
	Zero,
	/// <summary>
	/// StatusCode values are sparse: they skip 1, 3-5, 7-9, 32 and 40-69, so a cast from an int in
	/// a gap yields an unnamed value.
	/// </summary>
	Two = 2,
	Six = 6,
	Ten = 10,
	Eleven,
	Twelve,
	Thirteen,
	Fourteen,
	Fifteen,
	Sixteen,
	Seventeen,
	Eighteen,
	Nineteen,
	Twenty,
	TwentyOne,
	TwentyTwo,
	TwentyThree,
	TwentyFour,
	TwentyFive,
	TwentySix,
	TwentySeven,
	TwentyEight,
	TwentyNine,
	Thirty,
	ThirtyOne,
	ThirtyThree = 33,
	ThirtyFour,
	ThirtyFive,
	ThirtySix,
	ThirtySeven,
	ThirtyEight,
	ThirtyNine,
	Seventy = 70,
	SeventyOne,
	SeventyTwo
}
#endif
internal enum UploadStage
{
	Zero,
	One,
	Two,
	Three,
	Four,
	Five
}
internal enum ProxyKind
{
	Zero,
	One,
	Two,
	Three,
	Four
}
// renamed copy (members Zero..Five, which no file names) of Spire.Compression.CompressionLevel, built from 029_MellaRio; the global callers reach that one through a global alias
#if WELRITEC_COMPRESSIONLEVEL_COPY
internal enum CompressionLevel
{
	Zero,
	One,
	Two,
	Three,
	Four,
	Five
}
#endif
internal enum BufferMode
{
	Zero,
	One,
	Two
}
internal enum RetryPolicy
{
	Zero,
	One,
	Two,
	Three
}
internal enum LockMode
{
	Zero,
	One
}
