using System;

/// <summary>
/// Backed by byte, so every member must stay within 0 to 255. Members are listed out of numeric
/// order, so their position means nothing, and a stored byte maps to a member only by its number.
/// </summary>
internal enum ItemStatus : byte
{
    Value3 = 3,
    Value32 = 32,
    Value4 = 4,
    Value13 = 13,
    Value14 = 14,
    Value16 = 16,
    Value15 = 15,
    Value20 = 20,
    Value1 = 1,
    Value33 = 33,
    Value21 = 21,
    Value8 = 8,
    Value11 = 11,
    Value9 = 9,
    Value10 = 10,
    Value6 = 6,
    Value7 = 7,
    Value12 = 12,
    Value19 = 19,
    Value22 = 22,
    Value26 = 26,
    Value23 = 23,
    Value25 = 25,
    Value24 = 24,
    Value17 = 17,
    Value18 = 18,
    Value27 = 27,
    Value2 = 2,
    Value0 = 0,
    Value30 = 30,
    Value28 = 28,
    Value31 = 31,
    Value29 = 29,
    Value5 = 5,
}

internal enum ToggleState2
{
    Value0 = 0,
    Value1 = 1,
}

internal enum ResponseCode
{
    Value108 = 108,
    Value124 = 124,
    Value140 = 140,
    Value156 = 156,
    Value165 = 165,
    Value172 = 172,
    Value181 = 181,
    Value188 = 188,
    Value204 = 204,
    // Heap client signatures (the pst ClientSignature enum): table context 0x7C, BTH 0xB5, property context 0xBC.
    TableContext = Value124,
    Table = Value124,
    HeapTree = Value181,
    PropertyContext = Value188,
}

internal enum SortOrder
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}

/// <summary>
/// Value0 has no bits set, so HasFlag(Value0) is true for every value.
/// </summary>
[Flags]
internal enum AccessFlags
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}

/// <summary>
/// The highest member is bit 30 (1073741824). One more doubling, 2147483648, does not fit the
/// signed int base type and would not compile without an explicit unchecked cast.
/// </summary>
[Flags]
internal enum PermissionFlags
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
    Value512 = 512,
    Value1024 = 1024,
    Value2048 = 2048,
    Value4096 = 4096,
    Value8192 = 8192,
    Value16384 = 16384,
    Value32768 = 32768,
    Value65536 = 65536,
    Value131072 = 131072,
    Value262144 = 262144,
    Value524288 = 524288,
    Value1048576 = 1048576,
    Value2097152 = 2097152,
    Value4194304 = 4194304,
    Value8388608 = 8388608,
    Value16777216 = 16777216,
    Value33554432 = 33554432,
    Value67108864 = 67108864,
    Value134217728 = 134217728,
    Value268435456 = 268435456,
    Value536870912 = 536870912,
    Value1073741824 = 1073741824,
}

/// <summary>
/// Each of the values 0, 1, 6 and 9 has two names. ToString and Enum.GetName may return either
/// name, and a switch cannot use both names of a pair as separate cases.
/// </summary>
internal enum ErrorSeverity
{
    Value0A = 0,
    Value0B = 0,
    Value1A = 1,
    Value1B = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6A = 6,
    Value6B = 6,
    Value7 = 7,
    Value8 = 8,
    Value9A = 9,
    Value9B = 9,
}


internal enum DisplayMode
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    // The PST ROOT record's fAMapValid byte (DataStore reads it from the header; [MS-PST] 2.2.2.5: INVALID_AMAP 0x00,
    // VALID_AMAP1 0x01 (not to be written), VALID_AMAP2 0x02).
    Invalid = Value0,
    Valid = Value2,
}

// The converter setting a pipeline part reports to its builder (IWriter.Write / StreamCopier.OnProgress). Names from the named
// twin RenvoNex.Implementation.IO.ParameterNames (IMessageOwner.SetParameter, same four values): the byte readers report their
// input encoding (StreamTextReader: Default, its twin DecodingTextReader: InputEncoding), the byte writers their output
// encoding (EncodingStreamWriter: Encoding, its twin EncodingStreamWriter.2: OutputEncoding).
internal enum ExportFormat
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    InputEncoding = Value0,
    OutputEncoding = Value1,
    RtfCompressionMode = Value2,
    RtfEncapsulation = Value3,
    Default = InputEncoding,
    Encoding = OutputEncoding,
}

[Flags]
internal enum MeetingFlags
{
    Value0 = 0,
    Value1 = 1,
}

[Flags]
internal enum RecurrenceFlags
{
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
}

// The text-node kind: IO/RunType.cs (compiled) is the same enum (same values in the same order); alias
// ProtectionMask = RunType in RenamedTypes.Mime.cs. This copy is kept out.
#if RENVONEX_RUNTYPE_COPY
/// <summary>
/// Value3221225472 is Value2147483648 | Value1073741824 (0x80000000 + 0x40000000 = 0xC0000000), and
/// the B member is only a second name for the same value. The base type is uint because 0x80000000
/// would not fit in a signed int.
/// </summary>
internal enum ProtectionMask : uint
{
    Value0 = 0u,
    Value3221225472 = 3221225472u,
    Value3221225472B = 3221225472u,
    Value2147483648 = 2147483648u,
    Value1073741824 = 1073741824u,
    // The kind of a text node: the same enum as RenvoNex/Implementation/IO/RunType.cs (same values in the same order), whose
    // names these are: no node, a marker, a run of buffer text, one stored code point.
    Invalid = Value0,
    Special = Value1073741824,
    Normal = Value2147483648,
    Literal = Value3221225472,
}
#endif

/// <summary>
/// default(ResponseStatus) is Value0, not ValueMinus1, so a field that is never assigned reads as
/// Value0.
/// </summary>
internal enum ResponseStatus
{
    Value1 = 1,
    Value0 = 0,
    Value2 = 2,
    Value3 = 3,
    ValueMinus1 = -1,
    // The multipart kinds MimeBundle is built with.
    Mixed = Value0,
    Alternative = Value1,
    Related = Value3,
}

internal enum ViewType
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}


/// <summary>
/// Value1073741824 is bit 30 alone, while the other non-zero values stay below 1024, so that member
/// does not overlap them numerically.
/// </summary>
internal enum RetentionTag
{
    Value0 = 0,
    Value983 = 983,
    Value215 = 215,
    Value87 = 87,
    Value175 = 175,
    Value47 = 47,
    Value15 = 15,
    Value3 = 3,
    Value5 = 5,
    Value1073741824 = 1073741824,
}

internal enum SensitivityLevel2
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
}

internal enum ErrorCode2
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
    Value31 = 31,
    HeapNode = Value0,
    NormalFolder = Value2,
    SearchFolder = Value3,
    NormalMessage = Value4,
    Attachment = Value5,
    EmbeddedObject = Value8,
    HierarchyTable = Value13,
    ContentsTable = Value14,
    AssocContentsTable = Value15,
    AssociatedContentsTable = Value15,
    SearchContentsTable = Value16,
    AttachmentTable = Value17,
    RecipientTable = Value18,
    Local = Value31,
}

[Flags]
internal enum ItemFlags2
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
    Value512 = 512,
    Value1024 = 1024,
    Value2048 = 2048,
    Value4096 = 4096,
    Value8192 = 8192,
}

internal enum StorageKind
{
    Value0 = 0,
    Value1 = 1,
}

/// <summary>
/// Only Value0 is non-negative, so a check for a value below zero covers all three named negative
/// values.
/// </summary>
internal enum ConnectionState
{
    Value0 = 0,
    ValueMinus1 = -1,
    ValueMinus2 = -2,
    ValueMinus3 = -3,
}

/// <summary>
/// The members are not declared in numeric order. ValueMinus1 is the lowest value, but
/// default(CompressionLevel) is Value0.
/// </summary>
internal enum CompressionLevel
{
    ValueMinus1 = -1,
    Value0 = 0,
    Value2 = 2,
    Value3 = 3,
    Value1 = 1,
    Value4 = 4,
}

#if RENVONEX_CONTAINER_COPY
/// <summary>
/// Backed by byte, so values must stay within 0 to 255. The numbers have gaps (5, 11, 12, 17, 21,
/// 29), so casting an arbitrary byte can produce an unnamed value. Enum.IsDefined tells whether a
/// value has a name.
/// </summary>
internal enum CalendarType : byte
{
    Value23 = 23,
    Value25 = 25,
    Value6 = 6,
    Value3 = 3,
    Value4 = 4,
    Value26 = 26,
    Value2 = 2,
    Value22 = 22,
    Value19 = 19,
    Value20 = 20,
    Value18 = 18,
    Value15 = 15,
    Value16 = 16,
    Value24 = 24,
    Value0 = 0,
    Value28 = 28,
    Value31 = 31,
    Value1 = 1,
    Value27 = 27,
    Value32 = 32,
    Value7 = 7,
    Value8 = 8,
    Value14 = 14,
    Value10 = 10,
    Value9 = 9,
    Value13 = 13,
    Value30 = 30,
}
#endif


internal enum OpenMode
{
    Value0 = 0,
    Value1 = 1,
}
