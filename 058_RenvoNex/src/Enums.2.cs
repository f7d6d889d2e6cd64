[System.Flags]
internal enum AccessFlags2
{
	Value65535 = 65535,
	Value131072 = 131072,
	Value65536 = 65536,
	Value4 = 4,
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	// Names of TextDecoding's flags (assumed: no copy or cast numbers them; the low bits in TextDecoding's order of use).
	AllowRawBytes = Value1,
	KeepControlChars = Value2,
	DecodeEncodedWords = Value4,
	DetectIso2022Jp = Value65536,
}

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ItemKind
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
}

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum RecurrenceKind2
{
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
}

[System.Flags]
internal enum ViewOptions
{
	Value0 = 0,
	Value1073741824 = 1073741824,
	Attachment = Value1073741824,
}

internal enum SortOrder2 : byte
{
	Value2 = 2,
	Value3 = 3,
	Value1 = 1,
	Value0 = 0,
	// The CSS selector combinators CssParser names (numbers from the named twin StyleSelectorCombinator; Group is its
	// None, the unset combinator between the selectors of a ',' group).
	Descendant = Value1,
	Adjacent = Value2,
	Child = Value3,
	Group = Value0,
}

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum BooleanState
{
	Value0 = 0,
	Value1 = 1,
}

internal enum FolderKind3
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value4098 = 4098,
	Value3 = 3,
	Value4099 = 4099,
	Value4 = 4,
	Value4100 = 4100,
	Value5 = 5,
	Value4101 = 4101,
	Value6 = 6,
	Value4102 = 4102,
	Value7 = 7,
	Value4103 = 4103,
	Value10 = 10,
	Value11 = 11,
	Value13 = 13,
	Value20 = 20,
	Value4116 = 4116,
	Value30 = 30,
	Value4126 = 4126,
	Value31 = 31,
	Value4127 = 4127,
	Value64 = 64,
	Value4160 = 4160,
	Value72 = 72,
	Value4168 = 4168,
	Value258 = 258,
	Value4354 = 4354,
	String8 = Value30,
	Unicode = Value31,
	Binary = Value258,
	Object = Value13,
}

internal enum PriorityLevel2
{
	Value3 = 3,
	Value4 = 4,
	Value1 = 1,
	Value2 = 2,
	Storage = Value1,
	Stream = Value2,
	Normal = Value2,
	Open = Stream,
	Locked = Storage,
}

internal enum ImportanceLevel2
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
}

internal enum ResponseCode2
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
}

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ConflictResolution3
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
}

internal enum ToggleMode
{
	Value0 = 0,
	Value1 = 1,
}

internal enum LayoutMode2
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	// The kinds of POP3 reply line: "-ERR", "+OK" and the "+ " continuation of AUTH.
	Error = Value0,
	Ok = Value1,
	Continuation = Value2,
}

[System.Flags]
internal enum ContentFlags2
{
	Value1 = 1,
	Value2 = 2,
	Value4 = 4,
	Value8 = 8,
	Value16 = 16,
	Value32 = 32,
	Value64 = 64,
}

internal enum StorageFlags : uint
{
	Value0 = 0u,
	Value16777216 = 16777216u,
}

[System.Flags]
internal enum SyncFlags
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value4 = 4,
	Value134217728 = 134217728,
	// The delivery notification options the message code names.
	None = Value0,
	OnSuccess = Value1,
	OnFailure = Value2,
	Delay = Value4,
	Never = Value134217728,
}

[System.Flags]
internal enum NotifyFlags
{
	Value1 = 1,
	Value2 = 2,
	Value4 = 4,
	// The load and save options the message code names.
	Reinitialize = Value1,
	PreserveEmbedded = Value2,
	Live = Value4,
}

internal enum ByteStatus : byte
{
	Value2 = 2,
	Value1 = 1,
	Value0 = 0,
	Value255 = 255,
}

[System.Flags]
internal enum TraceLevel
{
	ValueMinus1 = -1,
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
}

internal enum ErrorCode3 : byte
{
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
	Value50 = 50,
	Value51 = 51,
	Value52 = 52,
	Value53 = 53,
	Value54 = 54,
	Value55 = 55,
	Value56 = 56,
	Value57 = 57,
	Value58 = 58,
	Value59 = 59,
	Value60 = 60,
	Value61 = 61,
	Value62 = 62,
	Value63 = 63,
	Value64 = 64,
	Value65 = 65,
	Value66 = 66,
	Value67 = 67,
	Value68 = 68,
	Value69 = 69,
	Value70 = 70,
	Value71 = 71,
	Value72 = 72,
	Value73 = 73,
	Value74 = 74,
	Value75 = 75,
	Value76 = 76,
	Value77 = 77,
	Value78 = 78,
	Value79 = 79,
	Value80 = 80,
	Value81 = 81,
	Value82 = 82,
	Value83 = 83,
	Value84 = 84,
	Value85 = 85,
	Value86 = 86,
	Value87 = 87,
	Value88 = 88,
	Value89 = 89,
	Value90 = 90,
	Value91 = 91,
	Value92 = 92,
	Value93 = 93,
	Value94 = 94,
	Value95 = 95,
	Value96 = 96,
	Value97 = 97,
	Value0 = 0,
	Value98 = 98,
	Value99 = 99,
	Value100 = 100,
	Value101 = 101,
	Value102 = 102,
	Value103 = 103,
	Value104 = 104,
	Value105 = 105,
}

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ExportFormat2
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
}

internal enum SearchScope3
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
}

internal enum ConnectionState2 : byte
{
	Value4 = 4,
	Value3 = 3,
	Value2 = 2,
	Value0 = 0,
	Value5 = 5,
	Value255 = 255,
	Value1 = 1,
}

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum AttachmentKind
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
}

[System.Flags]
internal enum DisplayFlags2
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value4 = 4,
	Value8 = 8,
	Value16 = 16,
	Value32 = 32,
	Value64 = 64,
	Value128 = 128,
	Value256 = 256,
	Value521 = 512,
	Value1024 = 1024,
	Value2048 = 2048,
	Value4096 = 4096,
	Value8192 = 8192,
}

internal enum ColorMode
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value4 = 4,
}

internal enum ReadState3 : byte
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
}

internal enum MailboxKind
{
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
}

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum DeleteMode
{
	Value0 = 0,
	Value1 = 1,
}

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IncludeInSchema = false)]
internal enum ReminderKind
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
}

internal enum DefaultMode
{
	Value0 = 0,
	// Its only value, under the name both callers give it (ResponseOptions' base, MeetingRequestConverter's calendar write).
	None = Value0,
}

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum MonthCode
{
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
}

internal enum ContactKind2
{
	Value2 = 2,
	Value3 = 3,
	Value10 = 10,
	Value11 = 11,
	Value13 = 13,
	Value20 = 20,
	Value30 = 30,
	Value31 = 31,
	Value64 = 64,
	Value72 = 72,
	Value253 = 253,
	Value254 = 254,
	Value258 = 258,
	Value4096 = 4096,
	Value4126 = 4126,
	Value4127 = 4127,
	Value4354 = 4354,
	Value5 = 5,
	Int16 = Value2,
	Short = Value2,
	Int32 = Value3,
	Integer = Value3,
	Integer32 = Value3,
	Long = Value3,
	Float = 4,
	Double = Value5,
	Currency = 6,
	Boolean = Value11,
	Int64 = Value20,
	LongLong = Value20,
	String8 = Value30,
	Unicode = Value31,
	SysTime = Value64,
	Binary = Value258,
	MultiValueString = Value4126,
	MultiValueString8 = Value4126,
	MultiValueUnicode = Value4127,
	MultiValueBinary = Value4354,
	PT_MV_BINARY = Value4354,
}

internal enum WeekdayCode
{
	Atom = 0,
	QuotedPair = 1,
	QuotedString = 2,
	Comment = 3,
	DomainLiteral = 4,
	AngleAddress = 5,
	Phrase = 6,
	Mailbox = 7,
}

[System.Flags]
internal enum ExpandFlags
{
	Value16 = 16,
	Value0 = 0,
	Value2 = 2,
	Value4 = 4,
	Value8 = 8,
	Value1 = 1,
}

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum TimeZoneCode
{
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
}

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum AccessLevel2
{
	Value0 = 0,
	Value1 = 1,
}

internal enum BinaryChoice
{
	Value1 = 1,
	Value0 = 0,
}

[System.Serializable]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
internal enum CountryCode
{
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
}

[System.Flags]
internal enum SelectFlags
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
}

internal enum HourCode
{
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
	// Heap page fill levels (the pst FillLevel enum): empty and full.
	Empty = Value0,
	Full = Value15,
}

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum OnOffState
{
	Value0 = 0,
	Value1 = 1,
}

[System.Serializable]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum LanguageCode
{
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
}

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[System.Flags]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum PermissionFlags2
{
	Value1 = 1,
	Value2 = 2,
	Value4 = 4,
	Value8 = 8,
	Value16 = 16,
	Value32 = 32,
}

#if RENVONEX_RETRYPOLICY2_COPY
// RetryPolicy2 is the RTF encapsulation (global alias in RenamedTypes.Mime.cs onto IO/Rtf RtfEncapsulation).
internal enum RetryPolicy2
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
}
#endif

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ShareMode
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
}

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum PhaseCode
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Value5 = 5,
}

internal enum RoutingMode
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
}

internal enum AvailabilityState
{
	Value0 = 0,
	Value1 = 1,
}

internal enum ReplyMode2
{
	Value0 = 0,
	Value1 = 1,
	Pst = Value0,
	Ost = Value1,
}

internal enum ScanMode : byte
{
	Value0 = 0,
	Value9 = 9,
	Value1 = 1,
	Value10 = 10,
}

internal enum FormatFlags
{
	Value2 = 2,
	Value4 = 4,
	Value1 = 1,
}

internal enum SourceKind
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
}

internal enum TargetKind
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Value5 = 5,
}

[System.Serializable]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum BodyType2
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
}
